/*
 * Holds a device rule's Activity and raises change notification only when it changes. CopyTo
 * writes the target's field directly, so the target raises no notification.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class ActivityMapRule : DeviceRuleBase
	{
		public Activity Activity
		{
			get => _activity;

			set
			{
				if (value != _activity)
				{
					_activity = value;
					OnPropertyChanged();
				}
			}
		}

		public override void CopyTo(object target)
		{
			(target as ActivityMapRule)._activity = _activity;

			base.CopyTo(target);
		}
		#region Private
		private Activity _activity;
		#endregion
	}
}
