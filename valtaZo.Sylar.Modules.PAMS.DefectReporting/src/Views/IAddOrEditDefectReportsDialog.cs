/*
 * Lets a dialog expose its presentation model and close with a result.
 */
namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
	internal interface IAddOrEditDefectReportsDialog
	{
		AddOrEditDefectReportsPresentationModel Model { get; set; }

		void Close(bool? dialogResult);
	}
}
