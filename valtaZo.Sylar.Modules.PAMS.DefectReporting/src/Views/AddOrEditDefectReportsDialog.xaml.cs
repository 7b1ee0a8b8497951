/*
 * WPF window that keeps its presentation model as its DataContext and lets the model close it with
 * a result. Checking an action forwards to the model, which then collects the checked tags.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
	/// <summary>
	/// Dialog editing the shared values of the selected defect reports.
	/// </summary>
	internal partial class AddOrEditDefectReportsDialog : Window, IAddOrEditDefectReportsDialog
	{
		public AddOrEditDefectReportsDialog()
		{
			InitializeComponent();
		}

		public AddOrEditDefectReportsPresentationModel Model
		{
			get { return DataContext as AddOrEditDefectReportsPresentationModel; }
			set { DataContext = value; }
		}

		public void Close(bool? dialogResult)
		{
			// Setting DialogResult closes the window, but WPF allows this only on a window opened
			// with ShowDialog.
			DialogResult = dialogResult;
		}

		private void Action_Click(object sender, RoutedEventArgs e)
		{
			Model.ActionsChanged();
		}
	}
}
