/*
 * Read-only list entity for a vendor parameter code. It cannot be written back, because
 * ToSyncXElement always throws NotSupportedException.
 */
using System;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
	public sealed class ParameterCode : ListEntityBase
	{
		private int _vendorId;
		private UInt32 _parameterId;

		public Int32 VendorId
		{
			get { return _vendorId; }
			set { _vendorId = value; }
		}

		public UInt32 ParameterId
		{
			get { return _parameterId; }
			set { _parameterId = value; }
		}
		
		public override void ToSyncXElement(SyncXElement xelm)
		{
			throw new NotSupportedException("Committing parameter codes not supported");
		}
	}
}
