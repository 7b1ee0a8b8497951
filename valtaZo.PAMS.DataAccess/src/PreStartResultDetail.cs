/*
 * Holds one answered pre-start check: its result and check ids, outcome, UTC time and notes.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	public sealed class PreStartResultDetail : DataEntityBase
	{
		public long ResultId { get; set; }
		public long CheckId { get; set; }
		public DateTime UtcDateTime { get; set; }
		public PreStartResultDetailResult Result { get; set; }
		public string Notes { get; set; }
	}
}
