/*
 * Contract for types that write their state into a SyncXElement.
 */
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
	public interface IUpdateable
	{
		#region Public Methods and Operators

		void ToSyncXElement(SyncXElement xelm);

		#endregion
	}
}
