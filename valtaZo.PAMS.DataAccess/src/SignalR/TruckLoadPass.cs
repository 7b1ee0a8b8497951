/*
 * One pass within TruckLoadCycle.Passes; LoaderId and the date are optional.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct TruckLoadPass
	{
		#region Fields

		public int? LoaderId;

		public float Tonnage;

		public DateTime? LoadPassDate;
		#endregion
	}
}
