/*
 * Table of timed status history bound directly to the injected ServerRoot as its DataContext, with
 * its header object supplied through the constructor to serve IProvideHeader. A double click on
 * any entry passes that entry's DataContext, whatever its type, to ActivateCommand with the
 * clicked element as the command target.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for TimedStatusHistoryTableView.xaml
    /// </summary>
    internal partial class TimedStatusHistoryTableView : UserControl, IProvideHeader
    {
        public TimedStatusHistoryTableView(TimedStatusHistoryTableHeader header)
        {
            HeaderInfo = header;
            InitializeComponent();
        }

        [Dependency]
        public ServerRoot Model
        {
            get { return DataContext as ServerRoot; }
            set { DataContext = value; }
        }

        private void entity_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ActivateCommand.Execute((sender as FrameworkElement).DataContext, sender as IInputElement);
        }

        #region IProvideHeader Members

        public object HeaderInfo { get; }

        #endregion
    }
}
