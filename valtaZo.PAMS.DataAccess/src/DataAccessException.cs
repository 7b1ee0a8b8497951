using System;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// Raised when the PAMS server answers a request with an error or with content the client cannot read.
	/// </summary>
	[Serializable]
	public class DataAccessException : Exception
	{
		public DataAccessException(string message) : base(message)
		{
		}
	}
}
