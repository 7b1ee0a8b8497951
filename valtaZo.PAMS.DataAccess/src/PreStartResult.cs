/*
 * Records one pre-start session for a device with its overall result. Details starts empty and can
 * only be filled, not replaced, and UtcCreated starts at UtcMinValue until set.
 */
using System;
using System.Collections.Generic;

namespace valtaZo.PAMS.DataAccess
{
	public sealed class PreStartResult : DataEntityBase
	{
		public int DeviceId { get; set; }

		public int? CheckListId { get; set; }

		public int? OperatorId { get; set; }

		public DateTime UtcStartTime { get; set; }

		public DateTime UtcEndTime { get; set; }

		public PreStartResultResult Result { get; set; }

		public DateTime UtcCreated { get; set; } = UtcMinValue;

		public List<PreStartResultDetail> Details { get; } = new List<PreStartResultDetail>();
	}
}
