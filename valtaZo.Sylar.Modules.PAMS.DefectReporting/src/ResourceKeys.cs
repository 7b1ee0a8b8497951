/*
 * Holds the resource key string for the defect report context menu.
 */
namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
  public static class ResourceKeys
  {
	  public static readonly string DefectReportContextMenuKey = "PamsServerDefectReportContextMenu";
  }
}
