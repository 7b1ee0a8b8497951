/*
 * Wraps one device and its live data as a dashboard row, exposing its name, fuel, reading and
 * location values to the grid. When the row's IsSelected changes through the base property-change
 * path, the new state is pushed down to the device and to the device's unit so all three stay in
 * step.
 */
using System;
using System.ComponentModel;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModels;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards
{
    public class DashboardEntityViewModel : EntityBase
    {
        private Device _device;
        private DeviceData _deviceData;

        private double _fuelPercent;
        private double _smReading;

        /// <summary>
        /// The base call runs first, so IsSelected already holds the new value when it is copied
        /// down; the device and its unit are each null-checked separately, so a row without a
        /// device, or a device without a unit, is left alone.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName.Equals("IsSelected"))
            {
                if (_device != null) _device.IsSelected = IsSelected;
                if (_device != null && _device.Unit != null) _device.Unit.IsSelected = IsSelected;
            }
        }

        public Device Device { get { return _device; } set { _device = value; } }
        public DeviceData DeviceData { get { return _deviceData; } set { _deviceData = value; } }



        public string Name
        {
            get
            {
                if (_device != null) return _device.Name;
                // A row with no device shows the literal text "null" rather than an empty name.
                return "null";
            }
        }
        /// <summary>
        /// Both setters store the new value only when it differs and raise no change notification,
        /// so a bound grid sees the value at its next refresh.
        /// </summary>
        public double FuelPercent { get { return _fuelPercent; } set { if (value != _fuelPercent) _fuelPercent = value; } }
        public double SMReading { get { return _smReading; } set { if (value != _smReading) _smReading = value; } }

        private string _location = "";

        // For sorting items with no value last
        public string Location
        {
            get { return string.IsNullOrEmpty(_location) ? "ZZZZZ" : _location; }
            set { this._location = value; }
        }
    }
}
