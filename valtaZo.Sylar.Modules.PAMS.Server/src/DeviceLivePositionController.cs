/*
 * Builds a projected position for one device's unit from six live parameters that it looks up or
 * creates on the server root. Any parameter change triggers a recompute, but only in present time
 * mode, for an enabled device with a unit, and only when every reading is newer than the unit's
 * current position. The device becoming enabled also triggers a recompute. Latitude and longitude
 * are converted from WGS84 into the active site's spatial reference system, and altitude is
 * lowered by the unit's site geoid height. A failed conversion is traced and published as a
 * ReportIssueEvent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    class DeviceLivePositionController
    {
        readonly Device _device;
        readonly ICoordinateTransformService _coordinateTransformService;
        readonly IEventAggregator _eventAggregator;
        readonly ParameterValue _latitudeParameter;
        readonly ParameterValue _longitudeParameter;
        readonly ParameterValue _altitudeParameter;
        readonly ParameterValue _headingParameter;
        readonly ParameterValue _trackParameter;
        readonly ParameterValue _speedParameter;

        public DeviceLivePositionController(Device device, ICoordinateTransformService coordinateTransformService, IEventAggregator eventAggregator)
        {
            _device = device;
            _coordinateTransformService = coordinateTransformService;
            _eventAggregator = eventAggregator;
            var serverRoot = ServerRoot.Instance;

            _device.PropertyChanged += _device_PropertyChanged;

            // The numeric ids choose which live parameter of the device each field follows. Every
            // field is subscribed below, so a change to any of the six can start a recompute.
            _latitudeParameter = serverRoot.GetLiveParameterOrAddNew(device, 33555201);
            _longitudeParameter = serverRoot.GetLiveParameterOrAddNew(device, 33555202);
            _altitudeParameter = serverRoot.GetLiveParameterOrAddNew(device, 33555203);
            _headingParameter = serverRoot.GetLiveParameterOrAddNew(device, 33555209);
            _trackParameter = serverRoot.GetLiveParameterOrAddNew(device, 33555205);
            _speedParameter = serverRoot.GetLiveParameterOrAddNew(device, 33555204);

            _latitudeParameter.PropertyChanged += _Parameter_PropertyChanged;
            _longitudeParameter.PropertyChanged += _Parameter_PropertyChanged;
            _altitudeParameter.PropertyChanged += _Parameter_PropertyChanged;
            _headingParameter.PropertyChanged += _Parameter_PropertyChanged;
            _trackParameter.PropertyChanged += _Parameter_PropertyChanged;
            _speedParameter.PropertyChanged += _Parameter_PropertyChanged;
        }

        public void TrySetPresentUnitPosition()
        {
            if (_device.Unit != null &&
                _latitudeParameter.Value != null &&
                _longitudeParameter.Value != null &&
                _altitudeParameter.Value != null &&
                _speedParameter.Value != null &&
                _trackParameter.Value != null)
            {
                double lat = Convert.ToDouble(_latitudeParameter.Value);
                double lon = Convert.ToDouble(_longitudeParameter.Value);
                var alt = Convert.ToDouble(_altitudeParameter.Value);

                var heading = Convert.ToDouble(_headingParameter.Value);
                var track = Convert.ToDouble(_trackParameter.Value);
                var speed = Convert.ToDouble(_speedParameter.Value);

                double eastings;
                double northings;
                // The spatial reference system comes from Root.Instance.ActiveSite, while the
                // geoid height on the next line comes from the unit's own site.
                var success = _coordinateTransformService.TryConvertFromWgs84(lat, lon, Root.Instance.ActiveSite.Srs, out eastings, out northings);

                // For example, an altitude of 150.0 with a site geoid height of 42.5 gives a
                // projected altitude of 107.5.
                var projectedAlt = alt - _device.Unit.Site.GeoidHeight;

                if (success)
                {
                    // The position's timestamp is taken from the latitude reading alone, and later
                    // freshness checks compare against it.
                    _device.Unit.Position = new Position(eastings, northings, projectedAlt, heading, track, speed, _latitudeParameter.UtcReadingTime);
                }
                else
                {
                    Trace.TraceError("Failed to convert live position for device {0}", _device.Name);
                    _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Failed to convert lla position from parameter values", _device.Name, IssueLevel.Error, new { lat, lon, alt, _latitudeParameter.UtcReadingTime, Root.Instance.ActiveSite.Srs }));
                }
            }
        }

        void _Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler runs for any property change on a parameter, not only its value, and it
            // ignores every change outside present time mode.
            if (Root.Instance.TimeMode == TimeMode.Present && _device.IsEnabled && _device.Unit != null)
            {
                // Every one of the six readings must be strictly newer than the current position.
                // For example, if the position is stamped T and latitude is read at T+1 while
                // speed is still at T, nothing is updated until speed is read again. A unit with
                // no position is always updated.
                if (!_device.Unit.Position.HasValue ||
                    (_latitudeParameter.UtcReadingTime > _device.Unit.Position.Value.UtcTimestamp &&
                     _longitudeParameter.UtcReadingTime > _device.Unit.Position.Value.UtcTimestamp &&
                     _altitudeParameter.UtcReadingTime > _device.Unit.Position.Value.UtcTimestamp &&
                     _headingParameter.UtcReadingTime > _device.Unit.Position.Value.UtcTimestamp &&
                     _speedParameter.UtcReadingTime > _device.Unit.Position.Value.UtcTimestamp &&
                     _trackParameter.UtcReadingTime > _device.Unit.Position.Value.UtcTimestamp))
                {
                    TrySetPresentUnitPosition();
                }
            }
        }

        void _device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the switch to enabled counts here. This path does not check the time mode, so
            // enabling a device in a non-present mode still applies the live values.
            if (e.PropertyName == "IsEnabled" && _device.IsEnabled)
            {
                TrySetPresentUnitPosition();
            }
        }
    }
}
