/*
 * Rule is a sync-able rule entity with a fixed set of optional criteria: device types and ids, a
 * time window, geofence, operator, activity, delay code, material, four doubles, four ints, two
 * periods and flag sets. Every property setter stores its value and raises a matching commit flag.
 * ToSyncXElement then writes a "rule" element that holds the base attributes plus only the
 * attributes whose flags are set. Null values are sent as fixed sentinels, so callers only need to
 * assign the fields they want sent before serializing.
 */
using System;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Sealed rule entity whose serialized form carries only the fields that were assigned since
    /// construction.
    /// </summary>
    public sealed class Rule : ListEntityBase
    {
        private RuleType _ruleType;
        private RuleInvertFlags? _invertFlags;
        private int _ordinal;

        /// <summary>
        /// These are nullable so a criterion can be left unset. On sync, a null integer id or time
        /// is written as 0 and a null double as NaN, so a cleared value and an explicit 0 give the
        /// same attribute.
        /// </summary>
        private int? _deviceTypeId1;
        private int? _deviceId1;
        private int? _deviceTypeId2;
        private int? _deviceId2;
        private int? _startTime;
        private int? _endTime;
        private int? _geofenceId;
        private int? _operatorId;
        private int? _activityId;
        private int? _delayCodeId;
        private int? _materialId;
        private double? _value1;
        private double? _value2;
        private double? _value3;
        private double? _value4;
        /// <summary>
        /// Both periods are held as TimeSpan but sent as whole seconds.
        /// </summary>
        private TimeSpan? _activePeriod;
        private TimeSpan? _inactivePeriod;
        private int? _iValue1;
        private int? _iValue2;
        private int? _iValue3;
        private int? _iValue4;
        private RuleFlags _ruleFlags;

        public RuleType RuleType
        {
            get { return _ruleType; }
            // Each setter raises its commit flag even when the new value equals the old one, so
            // assigning the same value again still puts the attribute into the next sync output.
            // Every property below follows this pattern.
            set
            {
                _ruleType = value;
                _commitRuleType = true;
            }
        }

        public RuleInvertFlags? InvertFlags
        {
            get { return _invertFlags; }
            set
            {
                _invertFlags = value;
                _commitInvertFlags = true;
            }
        }

        public int Ordinal
        {
            get { return _ordinal; }
            set
            {
                _ordinal = value;
                _commitOrdinal = true;
            }
        }

        public TimeSpan? ActivePeriod
        {
            get { return _activePeriod; }
            set
            {
                _activePeriod = value;
                _commitActivePeriod = true;
            }
        }

        public TimeSpan? InactivePeriod
        {
            get { return _inactivePeriod; }
            set
            {
                _inactivePeriod = value;
                _commitInactivePeriod = true;
            }
        }

        public int? DeviceTypeId1
        {
            get { return _deviceTypeId1; }
            set
            {
                _deviceTypeId1 = value;
                _commitDeviceTypeId1 = true;
            }
        }

        public int? DeviceId1
        {
            get { return _deviceId1; }
            set
            {
                _deviceId1 = value;
                _commitDeviceId1 = true;
            }
        }

        public int? DeviceTypeId2
        {
            get { return _deviceTypeId2; }
            set
            {
                _deviceTypeId2 = value;
                _commitDeviceTypeId2 = true;
            }
        }

        /// <summary>
        /// This property reads and writes _deviceId2 and raises _commitDeviceId2, so it is sent as
        /// the deviceid2 attribute. No other member of this class sets that field.
        /// </summary>
        public int? ThreatId
        {
            get { return _deviceId2; }
            set
            {
                _deviceId2 = value;
                _commitDeviceId2 = true;
            }
        }

        public int? StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                _commitStartTime = true;
            }
        }

        public int? EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                _commitEndTime = true;
            }
        }

        public int? GeofenceId
        {
            get { return _geofenceId; }
            set
            {
                _geofenceId = value;
                _commitGeofenceId = true;
            }
        }

        public int? OperatorId
        {
            get { return _operatorId; }
            set
            {
                _operatorId = value;
                _commitOperatorId = true;
            }
        }

        public int? ActivityId
        {
            get { return _activityId; }
            set
            {
                _activityId = value;
                _commitActivityId = true;
            }
        }

        public int? DelayCodeId
        {
            get { return _delayCodeId; }
            set
            {
                _delayCodeId = value;
                _commitDelayCodeId = true;
            }
        }

        public int? MaterialId
        {
            get { return _materialId; }
            set
            {
                _materialId = value;
                _commitMaterialId = true;
            }
        }

        public double? Value1
        {
            get { return _value1; }
            set
            {
                _value1 = value;
                _commitValue1 = true;
            }
        }

        public double? Value2
        {
            get { return _value2; }
            set
            {
                _value2 = value;
                _commitValue2 = true;
            }
        }

        public double? Value3
        {
            get { return _value3; }
            set
            {
                _value3 = value;
                _commitValue3 = true;
            }
        }

        public double? Value4
        {
            get { return _value4; }
            set
            {
                _value4 = value;
                _commitValue4 = true;
            }
        }

        public RuleFlags RuleFlags
        {
            get { return _ruleFlags; }
            set
            {
                _ruleFlags = value;
                _commitRuleFlags = true;
            }
        }

        public int? IValue1
        {
            get { return _iValue1; }
            set
            {
                _iValue1 = value;
                _commitIValue1 = true;
            }
        }

        public int? IValue2
        {
            get { return _iValue2; }
            set
            {
                _iValue2 = value;
                _commitIValue2 = true;
            }
        }

        public int? IValue3
        {
            get { return _iValue3; }
            set
            {
                _iValue3 = value;
                _commitIValue3 = true;
            }
        }

        public int? IValue4
        {
            get { return _iValue4; }
            set
            {
                _iValue4 = value;
                _commitIValue4 = true;
            }
        }

        /// <summary>
        /// Builds this rule's sync element. It sets the element name, lets the base add its
        /// attributes, then goes through the commit flags in a fixed order and adds one attribute
        /// per raised flag. Unflagged fields are left out entirely rather than sent as defaults.
        /// </summary>
        public override void ToSyncXElement(SyncXElement xelm)
        {
            // The name is set before the base call, so any attributes the base adds land on an
            // element that is already named "rule".
            xelm.Name = "rule";
            base.ToSyncXElement(xelm);
            // Only fields whose setters have run since construction are emitted. A Rule that was
            // never assigned contributes no rule-specific attributes.
            if (_commitRuleType)
            {
                xelm.AddAttribute("ruletype", (int)_ruleType);
            }
            if (_commitOrdinal)
            {
                xelm.AddAttribute("ordinal", _ordinal);
            }
            if (_commitActivePeriod)
            {
                // The double-to-int cast truncates toward zero. For example, a period of 1.5
                // minutes gives TotalSeconds 90, which is sent as 90, and 2.9 seconds is sent as
                // 2. A null period is passed as a null int?, not as 0.
                xelm.AddAttribute("activeperiod", _activePeriod.HasValue ? (int?)_activePeriod.Value.TotalSeconds : (int?)null);
            }
            if (_commitInactivePeriod)
            {
                xelm.AddAttribute("inactiveperiod", _inactivePeriod.HasValue ? (int?)_inactivePeriod.Value.TotalSeconds : (int?)null);
            }
            if (_commitInvertFlags)
            {
                // A null InvertFlags becomes 0 and is sent as a long, unlike RuleFlags, which is
                // sent as an int.
                xelm.AddAttribute("invertflags", (long)(_invertFlags ?? 0));
            }
            if (_commitDeviceTypeId1)
            {
                // This is the first of the integer criteria that fall back to 0 when null, up to
                // materialid.
                xelm.AddAttribute("devicetypeid1", _deviceTypeId1 ?? 0);
            }
            if (_commitDeviceId1)
            {
                xelm.AddAttribute("deviceid1", _deviceId1 ?? 0);
            }
            if (_commitDeviceTypeId2)
            {
                xelm.AddAttribute("devicetypeid2", _deviceTypeId2 ?? 0);
            }
            if (_commitDeviceId2)
            {
                xelm.AddAttribute("deviceid2", _deviceId2 ?? 0);
            }
            if (_commitStartTime)
            {
                xelm.AddAttribute("starttime", _startTime ?? 0);
            }
            if (_commitEndTime)
            {
                xelm.AddAttribute("endtime", _endTime ?? 0);
            }
            if (_commitGeofenceId)
            {
                xelm.AddAttribute("geofenceid", _geofenceId ?? 0);
            }
            if (_commitOperatorId)
            {
                xelm.AddAttribute("operatorid", _operatorId ?? 0);
            }
            if (_commitActivityId)
            {
                xelm.AddAttribute("activityid", _activityId ?? 0);
            }
            if (_commitDelayCodeId)
            {
                xelm.AddAttribute("delaycodeid", _delayCodeId ?? 0);
            }
            if (_commitMaterialId)
            {
                xelm.AddAttribute("materialid", _materialId ?? 0);
            }
            if (_commitRuleFlags)
            {
                // The value is read through the property rather than the field, which here gives
                // the same result.
                xelm.AddAttribute("ruleflags", (int)this.RuleFlags);
            }
            if (_commitValue1)
            {
                // A null double is sent as NaN, so it stays distinct from a real 0.0. The same
                // holds for value2 through value4.
                xelm.AddAttribute("value1", _value1 ?? Double.NaN);
            }
            if (_commitValue2)
            {
                xelm.AddAttribute("value2", _value2 ?? Double.NaN);
            }
            if (_commitValue3)
            {
                xelm.AddAttribute("value3", _value3 ?? Double.NaN);
            }
            if (_commitValue4)
            {
                xelm.AddAttribute("value4", _value4 ?? Double.NaN);
            }
            if (_commitIValue1)
            {
                // Unlike the other integer criteria, the ivalue attributes get the nullable value
                // with no 0 fallback, so a null is handed to AddAttribute as is.
                xelm.AddAttribute("ivalue1", IValue1);
            }
            if (_commitIValue2)
            {
                xelm.AddAttribute("ivalue2", IValue2);
            }
            if (_commitIValue3)
            {
                xelm.AddAttribute("ivalue3", IValue3);
            }
            if (_commitIValue4)
            {
                xelm.AddAttribute("ivalue4", IValue4);
            }
        }
        
        /// <summary>
        /// This hides the base DeepCopy and returns a Rule. MemberwiseClone copies every field
        /// shallowly, commit flags included, so the copy serializes the same set of attributes as
        /// the original.
        /// </summary>
        public Rule DeepCopy()
        {
            return this.MemberwiseClone() as Rule;
        }

        #region Commit flags

        /// <summary>
        /// Each flag starts false and is raised only by its property setter. Nothing in this class
        /// lowers it again, so a field stays in the sync output once it has been set.
        /// </summary>
        private bool _commitRuleType;
        private bool _commitOrdinal;
        private bool _commitActivePeriod;
        private bool _commitInactivePeriod;
        private bool _commitInvertFlags;
        private bool _commitDeviceTypeId1;
        private bool _commitDeviceId1;
        private bool _commitDeviceTypeId2;
        private bool _commitDeviceId2;
        private bool _commitStartTime;
        private bool _commitEndTime;
        private bool _commitGeofenceId;
        private bool _commitOperatorId;
        private bool _commitActivityId;
        private bool _commitDelayCodeId;
        private bool _commitMaterialId;
        private bool _commitValue1;
        private bool _commitValue2;
        private bool _commitValue3;
        private bool _commitValue4;
        private bool _commitRuleFlags;
        private bool _commitIValue1;
        private bool _commitIValue2;
        private bool _commitIValue3;
        private bool _commitIValue4;


        #endregion
    }
}
