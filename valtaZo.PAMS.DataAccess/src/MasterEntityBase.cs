/*
 * Base for master data sent as sync XML. Id is always written, and the enabled flag only once
 * IsEnabled has been set.
 */
namespace valtaZo.PAMS.DataAccess
{
	using System;
	using valtaZo.PAMS.DataAccess.Sync;

	public abstract class MasterEntityBase : IUpdateable
	{
		private bool _isEnabled;
		private bool _commitIsEnabled;

		public int Id { get; set; }

		public DateTime? UtcLastModified { get; internal set; }

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				_commitIsEnabled = true;
			}
		}

		public virtual MasterEntityBase DeepCopy()
		{
			return MemberwiseClone() as MasterEntityBase;
		}

		public virtual void ToSyncXElement(SyncXElement xelm)
		{
			xelm.AddAttribute("id", Id);
			if (_commitIsEnabled)
			{
				xelm.AddAttribute("enabled", _isEnabled);
			}
		}
	}
}
