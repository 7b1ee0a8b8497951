/*
 * An exception that carries only a message, for failed file operations.
 */
using System;

namespace valtaZo.Sylar.Modules.MachineGuidance.Exceptions {
	public class FileOperationException : ApplicationException {
		public FileOperationException(string message) : base(message) { }
	}
}
