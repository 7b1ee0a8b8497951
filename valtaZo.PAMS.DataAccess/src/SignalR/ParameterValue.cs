/*
 * Plain struct for one parameter reading, keyed by device, vendor and uint parameter id, with a
 * timestamp.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct ParameterValue
	{
		#region Fields

		public int DeviceId;

		public int VendorId;

		public uint ParameterId;

		public DateTime DateTime;

		/// <summary>
		/// Scaled 
		/// </summary>
		public double Value;

		/// <summary>
		/// 0..100
		/// </summary>
		public byte Quality;
		#endregion
	}
}
