/*
 * Table of PAMS server events. The header is passed in at construction and exposed through
 * IProvideHeader, and Unity injects the ServerRoot into Model, which serves as the DataContext for
 * the bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using Microsoft.Practices.Unity;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for PamsServerEventsTableView.xaml
    /// </summary>
    internal partial class PamsServerEventsTableView : UserControl, IProvideHeader
    {
        public PamsServerEventsTableView(EventsTableHeader header)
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
            // Double-clicking a row activates whatever object that row is bound to, with the
            // clicked element as the command target.
            ActivateCommand.Execute((sender as FrameworkElement).DataContext, sender as IInputElement);
        }

        
        #region IProvideHeader Members
        
        public object HeaderInfo { get; }
        
        #endregion
    }
}
