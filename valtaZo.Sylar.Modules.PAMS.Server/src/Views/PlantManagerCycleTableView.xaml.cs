using System.Windows.Controls;

using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>Provides an interactable table of Plant Managed cycles for the manager view.</summary>
	internal partial class PlantManagerCycleHistoryTableView : UserControl, IProvideHeader
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlantManagerCycleHistoryTableView"/> class.
		/// </summary>
		public PlantManagerCycleHistoryTableView()
		{
			this.InitializeComponent();
		}

		/// <summary>Event for the cycle double clicked.</summary>
		private void PlantManagerCycle_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			ActivateCommand.Execute((sender as System.Windows.FrameworkElement).DataContext,
				sender as System.Windows.IInputElement);
		}

		/// <summary>
		/// Gets Header Information.
		/// </summary>
		public object HeaderInfo
		{
			get
			{
				return "Plant Manager cycles";
			}
		}
	}
}
