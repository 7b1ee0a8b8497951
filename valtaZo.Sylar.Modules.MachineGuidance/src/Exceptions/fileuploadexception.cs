/*
 * An exception that carries only a message, for failed file uploads.
 */
using System;

namespace valtaZo.Sylar.Modules.MachineGuidance.Exceptions {
	public class FileUploadException : ApplicationException {
		public FileUploadException(string message) : base(message) { }
	}
}
