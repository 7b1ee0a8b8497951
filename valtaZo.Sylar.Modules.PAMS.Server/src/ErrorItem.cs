using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class ErrorItem
	{
		/// <summary>
		/// Object (optional) associated with this error/warning
		/// </summary>
		public object Tag
		{
			get;
			set;
		}

		/// <summary>
		/// Error/Warning/Exception object
		/// </summary>
		public Exception Error
		{
			get;
			set;
		}
	}
}
