/*
 * Serializable record holding an exception message string next to an array of XML element strings.
 */
using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
	[Serializable]
	public class CommitError
	{
		public string Exception { get; set; }
		public string[] XmlElements { get; set; }
	}
}
