/*
 * Carries a comms monitoring rule's geofence and optional active period, and notifies only on
 * change. CopyTo assigns through the target's setters, so the target notifies the same way before
 * the base copy runs.
 */
using System;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class CommsMonitoringRule : DeviceRuleBase
	{
		public Geofence Geofence
		{
			get => _geofence;

			set
			{
				if (value != _geofence)
				{
					_geofence = value;
					OnPropertyChanged();
				}
			}
		}

		public TimeSpan? ActivePeriod
		{
			get => _activePeriod;

			set
			{
				if (value != _activePeriod)
				{
					_activePeriod = value;
					OnPropertyChanged();
				}
			}
		}

		public override void CopyTo(object target)
		{
			(target as CommsMonitoringRule).Geofence = _geofence;
			(target as CommsMonitoringRule).ActivePeriod = _activePeriod;

			base.CopyTo(target);
		}
		#region Private
		private Geofence _geofence;
		private TimeSpan? _activePeriod;
		#endregion
	}
}
