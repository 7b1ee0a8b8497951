/*
 * Sets a speed limit for the base rule's device or device type, optionally within a geofence. It
 * adds two trigger speeds for high and urgent severity, and a flag for loaded vehicles only.
 * Validate checks the values as a chain: SpeedLimit, then HighSeverityTrigger at or above it, then
 * UrgentSeverityTrigger at or above that. Each setter also raises a notification for the next
 * value in the chain. AppliesToTruck is derived from Device1 and DeviceType1 and is re-announced
 * through the base hooks whenever either changes.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;

    public class SpeedLimitRule : DeviceRuleBase
    {
        #region Fields

        private Geofence _geofence;

        private double? _speedLimit;

        private double? _highSeverityTrigger;

        private double? _urgentSeverityTrigger;

        private bool _loadedVehicleOnly = false;
        #endregion

        /// <summary>
        /// Target must be a SpeedLimitRule. Because values go through setters, setting SpeedLimit
        /// and HighSeverityTrigger on the target also raises the dependent trigger notifications
        /// there.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as SpeedLimitRule).Geofence = _geofence;
            (target as SpeedLimitRule).SpeedLimit = _speedLimit;
            (target as SpeedLimitRule).HighSeverityTrigger = _highSeverityTrigger;
            (target as SpeedLimitRule).UrgentSeverityTrigger = _urgentSeverityTrigger;
            (target as SpeedLimitRule).LoadedVehicleOnly = _loadedVehicleOnly;
            base.CopyTo(target);
        }

        #region Public properties

        #region Geofence

        /// <summary>
        /// Gets or sets the Geofence property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Geofence Geofence
        {
            get { return _geofence; }
            set
            {
                if (value != _geofence)
                {
                    _geofence = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Geofence"));
                }
            }
        }

        #endregion

        #region SpeedLimit

        /// <summary>
        /// Gets or sets the SpeedLimit property.
        /// </summary>
        public double? SpeedLimit
        {
            get { return _speedLimit; }

            set
            {
                if (value != _speedLimit)
                {
                    _speedLimit = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SpeedLimit"));
                    // HighSeverityTrigger's check compares against SpeedLimit, so its notification
                    // is raised too when the limit changes.
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("HighSeverityTrigger"));
                }
            }
        }

        #endregion

        #region HighSeverityTrigger

        /// <summary>
        /// Gets or sets the HighSeverityTrigger property.
        /// </summary>
        public double? HighSeverityTrigger
        {
            get { return _highSeverityTrigger; }

            set
            {
                if (value != _highSeverityTrigger)
                {
                    _highSeverityTrigger = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("HighSeverityTrigger"));
                    // UrgentSeverityTrigger's check compares against HighSeverityTrigger, so it is
                    // announced as well.
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UrgentSeverityTrigger"));
                }
            }
        }

        #endregion

        #region UrgentSeverityTrigger

        /// <summary>
        /// Gets or sets the UrgentSeverityTrigger property.
        /// </summary>
        public double? UrgentSeverityTrigger
        {
            get { return _urgentSeverityTrigger; }

            set
            {
                if (value != _urgentSeverityTrigger)
                {
                    _urgentSeverityTrigger = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UrgentSeverityTrigger"));
                }
            }
        }

        /// <summary>
        /// True when the device's type or the rule's device type matches an entry of
        /// PamsServerConstants.TruckDeviceTypes, each entry cast to long. If Device1 or its
        /// DeviceType is null, or DeviceType1 is null, that side compares against null and yields
        /// no match.
        /// </summary>
        public bool AppliesToTruck => PamsServerConstants.TruckDeviceTypes.Any(t => (long)t == Device1?.DeviceType?.Type)
            || PamsServerConstants.TruckDeviceTypes.Any(t => (long)t == DeviceType1?.Type);

        #endregion

        public bool LoadedVehicleOnly
        {
            get => _loadedVehicleOnly;
            // Defaults to false; CopyTo copies it through this setter, so the target notifies when
            // it differs.
            set { if (value != _loadedVehicleOnly) { _loadedVehicleOnly = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoadedVehicleOnly))); } }
        }

        /// <summary>
        /// Only the two trigger columns are checked here; every other column, including the empty
        /// default, falls through to the base. The lifted &gt;= returns false if either side is
        /// null, so a missing value fails. With SpeedLimit 40, High 35 fails, High 40 passes since
        /// equality is allowed, and a null High fails.
        /// </summary>
        protected override string Validate(string columnName = "")
        {
            if (columnName == nameof(HighSeverityTrigger) && !(HighSeverityTrigger >= SpeedLimit))
                return "High severity trigger value must be higher than the speed limit";

            // With High 50, an Urgent of 60 passes and an Urgent of 45 returns this message.
            if (columnName == nameof(UrgentSeverityTrigger) && !(UrgentSeverityTrigger >= HighSeverityTrigger))
                return "Urgent severity trigger value must be higher than the high severity trigger value";

            return base.Validate(columnName);
        }

        /// <summary>
        /// Called by the base setter after Device1 is stored and before the Device1 notification,
        /// so AppliesToTruck is announced first.
        /// </summary>
        protected override void OnDevice1Changed()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(AppliesToTruck)));
        }

        protected override void OnDeviceType1Changed()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(AppliesToTruck)));
        }

        #endregion Public properties
    }
}
