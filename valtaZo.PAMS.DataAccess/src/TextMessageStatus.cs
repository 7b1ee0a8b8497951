/*
 * Message state codes 0-7; Seen aliases Read (4), so the two cannot be told apart at runtime.
 */
namespace valtaZo.PAMS.DataAccess
{
	///<summary>
	/// TextMessageStatus Status Enumerations
	///</summary>
	public enum TextMessageStatus
	{
		#region Constants and Fields

		Unknown = 0,
		Pending = 1,
		Accepted = 2,
		Delivered = 3,
		Read = 4,
		Seen = Read,
		Cancelled = 5,
		Expired = 6,
		Error = 7

		#endregion
	}
}
