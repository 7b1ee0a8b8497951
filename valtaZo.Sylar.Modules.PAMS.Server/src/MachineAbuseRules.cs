/*
 * Machine-abuse rules share a base that holds the geofence, active period, minimum alert time, the
 * operator-dismiss option and severity. Subclasses add their trigger values: oil temperatures,
 * vehicle speed, engine speed, gear limits, or overload percentages. Each CopyTo copies its own
 * class's fields and then calls its base, so one call on a leaf rule fills every level down to
 * DeviceRuleBase. Properties go through Set, which raises PropertyChanged only when a value
 * differs. The auto-logoff rule derives from DeviceRuleBase directly and writes its setters out by
 * hand.
 */
using System;
using System.ComponentModel;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Base of the machine-abuse rules (see <see cref="valtaZo.PAMS.DataAccess.MachineAbuseRuleBase"/>): an optional geofence
	/// and active period, the minimum alert time, the severity and whether the operator may dismiss the alert.
	/// </summary>
	public abstract class MachineAbuseRuleBase : DeviceRuleBase
	{
		private Geofence _geofence;
		private TimeSpan _activePeriod;
		private TimeSpan _minimumAlertTime;
		private bool _operatorDismissableOption;
		private int _severity;

		/// <summary>
		/// A direct cast, so a target of any other type throws InvalidCastException before anything
		/// is copied.
		/// </summary>
		public override void CopyTo(object target)
		{
			var rule = (MachineAbuseRuleBase)target;
			rule.Geofence = _geofence;
			rule.ActivePeriod = _activePeriod;
			rule.MinimumAlertTime = _minimumAlertTime;
			rule.OperatorDismissableOption = _operatorDismissableOption;
			rule.Severity = _severity;
			base.CopyTo(target);
		}

		public Geofence Geofence { get => _geofence; set => Set(ref _geofence, value, nameof(Geofence)); }
		public TimeSpan ActivePeriod { get => _activePeriod; set => Set(ref _activePeriod, value, nameof(ActivePeriod)); }
		public TimeSpan MinimumAlertTime { get => _minimumAlertTime; set => Set(ref _minimumAlertTime, value, nameof(MinimumAlertTime)); }
		public bool OperatorDismissableOption { get => _operatorDismissableOption; set => Set(ref _operatorDismissableOption, value, nameof(OperatorDismissableOption)); }
		public int Severity { get => _severity; set => Set(ref _severity, value, nameof(Severity)); }

		/// <summary>
		/// Uses object.Equals, so two nulls count as equal and raise nothing; reference types
		/// compare with their own Equals, and value types such as TimeSpan compare by value.
		/// </summary>
		protected void Set<T>(ref T field, T value, string name)
		{
			if (!Equals(field, value))
			{
				field = value;
				OnPropertyChanged(new PropertyChangedEventArgs(name));
			}
		}
	}

	public class BrakeOverheatingRule : MachineAbuseRuleBase
	{
		private double? _triggerOilTemperature;
		private double? _untriggerOilTemperature;

		/// <summary>
		/// Copies both temperatures, then hands over to the shared machine-abuse fields.
		/// </summary>
		public override void CopyTo(object target)
		{
			((BrakeOverheatingRule)target).TriggerOilTemperature = _triggerOilTemperature;
			((BrakeOverheatingRule)target).UntriggerOilTemperature = _untriggerOilTemperature;
			base.CopyTo(target);
		}

		public double? TriggerOilTemperature { get => _triggerOilTemperature; set => Set(ref _triggerOilTemperature, value, nameof(TriggerOilTemperature)); }
		public double? UntriggerOilTemperature { get => _untriggerOilTemperature; set => Set(ref _untriggerOilTemperature, value, nameof(UntriggerOilTemperature)); }
	}

	/// <summary>A machine-abuse rule triggered above a speed.</summary>
	public abstract class TriggerSpeedRuleBase : MachineAbuseRuleBase
	{
		/// <summary>
		/// Shared by the coasting, service-brake and body-up rules below.
		/// </summary>
		private double? _triggerSpeed;

		public override void CopyTo(object target)
		{
			((TriggerSpeedRuleBase)target).TriggerSpeed = _triggerSpeed;
			base.CopyTo(target);
		}

		public double? TriggerSpeed { get => _triggerSpeed; set => Set(ref _triggerSpeed, value, nameof(TriggerSpeed)); }
	}

	/// <summary>
	/// These three rules add no fields and differ only by type, which tells the rule kinds apart.
	/// </summary>
	public class CoastingInNeutralRule : TriggerSpeedRuleBase { }

	public class ServiceBrakeRule : TriggerSpeedRuleBase { }

	public class BodyUpInMotionRule : TriggerSpeedRuleBase { }

	/// <summary>A machine-abuse rule triggered at an engine speed.</summary>
	public abstract class TriggerEngineSpeedRuleBase : MachineAbuseRuleBase
	{
		/// <summary>
		/// Shared by the overspeed, underspeed and transmission-abuse rules below.
		/// </summary>
		private double? _triggerEngineSpeed;

		public override void CopyTo(object target)
		{
			((TriggerEngineSpeedRuleBase)target).TriggerEngineSpeed = _triggerEngineSpeed;
			base.CopyTo(target);
		}

		public double? TriggerEngineSpeed { get => _triggerEngineSpeed; set => Set(ref _triggerEngineSpeed, value, nameof(TriggerEngineSpeed)); }
	}

	public class EngineOverspeedRule : TriggerEngineSpeedRuleBase { }

	public class EngineUnderspeedRule : TriggerEngineSpeedRuleBase { }

	public class TransmissionAbuseRule : TriggerEngineSpeedRuleBase { }

	public class GearSelectionRule : MachineAbuseRuleBase
	{
		private bool _loaded;
		private bool _empty;
		private TransmissionGears _allowedTransmissionGears;

		/// <summary>
		/// Copies the load-state flags and the allowed gears, then the base fields.
		/// </summary>
		public override void CopyTo(object target)
		{
			var rule = (GearSelectionRule)target;
			rule.Loaded = _loaded;
			rule.Empty = _empty;
			rule.AllowedTransmissionGears = _allowedTransmissionGears;
			base.CopyTo(target);
		}

		public bool Loaded { get => _loaded; set => Set(ref _loaded, value, nameof(Loaded)); }
		public bool Empty { get => _empty; set => Set(ref _empty, value, nameof(Empty)); }
		public TransmissionGears AllowedTransmissionGears { get => _allowedTransmissionGears; set => Set(ref _allowedTransmissionGears, value, nameof(AllowedTransmissionGears)); }
	}

	public class PayloadOverloadRule : MachineAbuseRuleBase
	{
		private double? _highThresholdPercentage;
		private double? _urgentThresholdPercentage;

		/// <summary>
		/// Copies both thresholds, then the shared machine-abuse fields.
		/// </summary>
		public override void CopyTo(object target)
		{
			((PayloadOverloadRule)target).HighThresholdPercentage = _highThresholdPercentage;
			((PayloadOverloadRule)target).UrgentThresholdPercentage = _urgentThresholdPercentage;
			base.CopyTo(target);
		}

		public double? HighThresholdPercentage { get => _highThresholdPercentage; set => Set(ref _highThresholdPercentage, value, nameof(HighThresholdPercentage)); }
		public double? UrgentThresholdPercentage { get => _urgentThresholdPercentage; set => Set(ref _urgentThresholdPercentage, value, nameof(UrgentThresholdPercentage)); }
	}

	/// <summary>
	/// An auto-logoff rule that logs the operator off on an activity or a delay code.
	/// </summary>
	public class ActivityDelayLogoffRule : DeviceRuleBase
	{
		/// <summary>
		/// Because this rule derives from DeviceRuleBase directly, it lacks the Set helper and uses
		/// explicit setters instead.
		/// </summary>
		private Activity _activity;
		private DelayCode _delayCode;

		/// <summary>
		/// Copies the activity and delay code, then hands over to DeviceRuleBase.
		/// </summary>
		public override void CopyTo(object target)
		{
			((ActivityDelayLogoffRule)target).Activity = _activity;
			((ActivityDelayLogoffRule)target).DelayCode = _delayCode;
			base.CopyTo(target);
		}

		public Activity Activity
		{
			get { return _activity; }
			set
			{
				// Compared with !=, so unless Activity overloads the operator, a different
				// instance notifies even when it is equal.
				if (value != _activity)
				{
					_activity = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(Activity)));
				}
			}
		}

		public DelayCode DelayCode
		{
			get { return _delayCode; }
			set
			{
				if (value != _delayCode)
				{
					_delayCode = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(DelayCode)));
				}
			}
		}
	}
}
