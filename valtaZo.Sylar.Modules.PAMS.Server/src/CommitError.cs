/*
 * Serializable holder pairing an exception message string with an array of XML element strings.
 */
using System;
using Microsoft.Practices.Prism.Logging;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server {
	[Serializable]
	public class CommitError
	{
		public string Exception { get; set; }
		public string[] XmlElements { get; set; }
	}
}
