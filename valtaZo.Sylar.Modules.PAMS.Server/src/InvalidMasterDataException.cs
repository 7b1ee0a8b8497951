/*
 * Plain exception type for master data errors that carries only a message.
 */
using valtaZo.Sylar.Common;
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class InvalidMasterDataException : Exception
	{
		public InvalidMasterDataException(string message) : base(message)
		{
		}
	}
}
