/*
 * Describes a device's automatic logoff rule: a geofence that may be inverted, a rule type, and
 * optional active and inactive periods. Each setter stores the value and notifies only when it
 * differs. CopyTo sets every value through the target's setters, then lets the base class copy its
 * own state.
 */
using System;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class AutoLogoffRule : DeviceRuleBase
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

		public bool InvertGeofence
		{
			get => _invertGeofence;

			set
			{
				if (value != _invertGeofence)
				{
					_invertGeofence = value;
					OnPropertyChanged();
				}
			}
		}

		public AutoLogoffRuleType Type
		{
			get => _type;

			set
			{
				if (value != _type)
				{
					_type = value;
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

		public TimeSpan? InactivePeriod
		{
			get => _inactivePeriod;

			set
			{
				if (value != _inactivePeriod)
				{
					_inactivePeriod = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Because these are setter calls, the target notifies only for values that actually
		/// change. A null period replacing a set one counts as a change.
		/// </summary>
		public override void CopyTo(object target)
		{
			(target as AutoLogoffRule).Geofence = _geofence;
			(target as AutoLogoffRule).InvertGeofence = _invertGeofence;
			(target as AutoLogoffRule).ActivePeriod = _activePeriod;
			(target as AutoLogoffRule).InactivePeriod = _inactivePeriod;
			(target as AutoLogoffRule).Type = _type;

			base.CopyTo(target);
		}
		#region Private
		private AutoLogoffRuleType _type;
		private Geofence _geofence;
		private bool _invertGeofence;
		private TimeSpan? _activePeriod;
		private TimeSpan? _inactivePeriod;
		#endregion
	}
}
