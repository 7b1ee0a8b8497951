using System;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// Base of the time-series records (events, cycles, messages, statuses, readings, defect reports) that
	/// the server stamps with a modification time and that can be edited through sync updates.
	/// </summary>
	public abstract class ModifiableDataEntityBase : DataEntityBase
	{
		public DateTime? UtcLastModified { get; internal set; }
	}
}
