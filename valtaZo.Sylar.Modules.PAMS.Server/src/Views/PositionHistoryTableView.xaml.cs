/*
 * Table of GPS positions. Its DataContext is the injected PositionHistoryTableViewModel, and its
 * header object comes in through the constructor to serve IProvideHeader. A double click on a row
 * moves the application to the position's time and then activates the position.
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
    /// Interaction logic for PositionHistoryTableView.xaml
	/// </summary>
    internal partial class PositionHistoryTableView : UserControl, IProvideHeader
	{
        public PositionHistoryTableView(PositionHistoryTableHeader header)
        {
            HeaderInfo = header;
            InitializeComponent();
        }

		[Dependency]
        public PositionHistoryTableViewModel Model
		{
            get { return DataContext as PositionHistoryTableViewModel; }
            set { DataContext = value; }
		}

		private void Position_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var position = (sender as FrameworkElement).DataContext as GpsPosition;
			// The sender's DataContext must be a GpsPosition here, because its UtcDate is read
			// directly to drive GotoTimeCommand.
			GotoTimeCommand.Execute(position.UtcDate);
			ActivateCommand.Execute(position, sender as IInputElement);
        }

        #region IProvideHeader Members

        public object HeaderInfo { get; }

        #endregion
    }
}
