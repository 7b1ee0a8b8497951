/*
 * Works out the geofence name for a device's position at either the current UTC time or the replay
 * time, and writes it both to its own Location property and to the row model. BindDevice runs
 * Update once and then subscribes to position history changes, replay time changes and time mode
 * changes, each of which runs Update again. It also registers this instance with the position
 * history reference counter. UnbindDevice undoes every subscription and the registration, so the
 * two calls must be made in pairs.
 */
using System;
using System.Linq;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    using Root = Infrastructure.Root;
    public class LocationCellViewModel : DataCellViewModelBase
    {
        string _location;
        readonly ITimeService _timeService;
        GpsPosition _lastPosition;
        readonly IEventAggregator _eventAggregator;
        readonly Root _root;

        public LocationCellViewModel( Device device, ServerRoot serverRoot, ITimeService timeService, IEventAggregator eventAggregator, Root root)
            : base( device, serverRoot)
        {
            _timeService     = timeService;
            _eventAggregator = eventAggregator;
            _root            = root;
        }

        public override void BindDevice()
        {
            // The value is computed before any subscription, so the cell has a value before the
            // first event arrives.
            Update();

            _serverRoot.PositionHistoryChanged += ServerRoot_PositionHistoryChanged;
            // This registration is keyed by this instance and is matched by the Decrement in
            // UnbindDevice.
            _serverRoot.PositionHistoryReferenceCounter.Increment(this);

            _root.ReplayTimeChanged += Location_TimeChanged;
            _root.TimeModeChanged   += Location_TimeChanged;
        }

        public override void UnbindDevice()
        {
            base.UnbindDevice();

            _serverRoot.PositionHistoryChanged -= ServerRoot_PositionHistoryChanged;
            _serverRoot.PositionHistoryReferenceCounter.Decrement(this);

            _root.ReplayTimeChanged -= Location_TimeChanged;
            _root.TimeModeChanged   -= Location_TimeChanged;
        }

        private void Location_TimeChanged( object sender, EventArgs e)
        {
            Update();
        }

        void ServerRoot_PositionHistoryChanged(object sender, EntitiesChangedEventArgs<GpsPosition> e)
        {
            // A Clear empties the location without looking at the series; every other action
            // recomputes it from the device data.
            if ( e.Action == EntitiesChangedAction.Clear)
            {
                Location = "";
                return;
            }

            Update();
        }

        private void Update()
        {
            // In Present mode the time service's clock is used; in Past mode the replay time
            // replaces it.
            DateTime timeToUpdate = _timeService.UtcNow;

            if ( _root.TimeMode == TimeMode.Past)
            {
                timeToUpdate = _root.UtcReplayTime;
            }

            TimeSeries<GpsPosition> deviceData = _serverRoot.GetDeviceData( _device).Positions;

            // If the series is empty, or no stored position has a geofence, Location is left as it
            // was rather than cleared.
            if ( deviceData.Count > 0)
            {
                if ( deviceData.Values.Any( v => v.Geofence != null))
                {
                    int index;
                    // If the lookup finds no entry for the chosen time, Location is cleared;
                    // otherwise the position found is kept in _lastPosition.
                    if ( deviceData.TryGetLastLessThanOrEqual( timeToUpdate, out index, out _lastPosition) == false)
                    {
                        Location = "";
                        return;
                    }

                    Geofence geofence = _lastPosition.Geofence;

                    if ( geofence != null)
                    {
                        Location = geofence.Name;
                    }
                    else
                    {
                        Location = "";
                    }
                }
            }
        }

        public string Location
        {
            get => _location;
            set
            {
                _location = value;
                // The row model receives the same string, so anything that reads RowModel.Location
                // sees the value shown in the cell.
                RowModel.Location = value;
                RaisePropertyChanged( "Location");
            }
        }
    }
}
