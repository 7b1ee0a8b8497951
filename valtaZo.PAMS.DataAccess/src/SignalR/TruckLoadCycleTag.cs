/*
 * Pairs a tag id with the tagset it belongs to.
 */
namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct TruckLoadCycleTag
	{
		#region Fields

		public int TagsetId;
		public int TagId;

		#endregion
	}
}
