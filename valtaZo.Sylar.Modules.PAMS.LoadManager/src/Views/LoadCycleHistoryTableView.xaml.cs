/*
 * A WPF view of truck load cycles, bound to a server model injected by Unity, which runs the
 * shared activate command on a double-click and supplies a fixed header text.
 */
using System.Windows;
using System.Windows.Controls;

using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server;

using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	internal partial class LoadCycleHistoryTableView : UserControl, IProvideHeader
	{
		public LoadCycleHistoryTableView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Unity fills this after construction; the value is stored as DataContext, so the getter
		/// returns null whenever DataContext holds something else.
		/// </summary>
		[Dependency]
		public ServerRoot Model
		{
			get { return DataContext as ServerRoot; }
			set { DataContext = value; }
		}

		private void LoadCycle_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The clicked element's own DataContext is the command parameter, and the sender is
			// the command target.
			ActivateCommand.Execute((sender as FrameworkElement).DataContext, sender as IInputElement);
		}
		#region IProvideHeader Members

		public object HeaderInfo
		{
			get { return "Truck load cycles"; }
		}
		#endregion

	}
}
