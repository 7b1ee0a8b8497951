/*
 * Empty class with no members and no behavior.
 */
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Modularity;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
	public class DefectReportingRoot
	{
	}
}
