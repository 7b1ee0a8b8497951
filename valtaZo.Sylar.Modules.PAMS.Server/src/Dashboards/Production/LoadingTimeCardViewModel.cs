/*
 * Totals how long the selected device spent in the Static production state, to set against a
 * per-device expected loading time kept in the shared dashboard settings. UpdateUtilisation sums
 * the finished Static records of the device, clipped to the window from the time span service, and
 * stores the result in Loading. It reruns on load, on time mode or replay time changes, and on
 * history changes that contain delay records. ViewLoaded takes the settings from the server root
 * if none are set, then reads the stored expected time for the device; setting
 * ExpectedTotalLoading writes back to those settings and marks them dirty.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;
    using System;
    using System.Linq;

    public class LoadingTimeCardViewModel : DeviceContextViewModel
    {
        private ServerRoot              _serverRoot;
        private readonly Root           _root;
        private ITimeSpanService        _timeSpanService;
        private TimeSpan                _loading                = TimeSpan.Zero;
        private TimeSpan                _expectedTotalLoading   = TimeSpan.FromHours( 0 );
        private DashboardSettings       _settings;


        public LoadingTimeCardViewModel( ServerRoot         serverRoot
                                       , Root               root
                                       , ITimeSpanService   timeSpanService ):
            base( serverRoot )
        {
            _serverRoot     = serverRoot;
            _root           = root;
            _timeSpanService  = timeSpanService;
        }

        public override void ViewLoaded( Microsoft.Practices.Prism.ObservableObject<object> device )
        {
            base.ViewLoaded( device );
            // UpdateUtilisation does not read Settings, so it can run before the settings are
            // assigned below.
            UpdateUtilisation();

            _serverRoot.TimedStatusHistoryChanged       += ServerRoot_TimedStatusHistoryChanged;
            _root.ReplayTimeChanged                     += Root_ReplayTimeChanged;
            _root.TimeModeChanged                       += Root_TimeModeChanged;

            if ( Settings == null )
                Settings = _serverRoot.DashboardSettings;

            // Must follow the Settings assignment, because it returns at once while Settings is
            // null.
            LoadLoaderSiteSettings();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.TimedStatusHistoryChanged       -= ServerRoot_TimedStatusHistoryChanged;
            _root.ReplayTimeChanged                     -= Root_ReplayTimeChanged;
            _root.TimeModeChanged                       -= Root_TimeModeChanged;
        }
        private void Root_TimeModeChanged( object sender, EventArgs e )
        {
            UpdateUtilisation();
        }
        private void ServerRoot_TimedStatusHistoryChanged( object sender, EntitiesChangedEventArgs<TimedStatusRecord> e )
        {
            // Recalculates only when the changed items include a delay record; any other change
            // leaves Loading as it was.
            var containsDelayRecords    = e.ChangedItems.Any( r => r is DelayTimedStatusRecord );

            if ( containsDelayRecords )
            {
                UpdateUtilisation();
            }
        }
        private void Root_ReplayTimeChanged( object sender, EventArgs e )
        {
            UpdateUtilisation();
        }


        /// <summary>
        /// Goes through the ExpectedTotalLoading setter, so the value is also stored in the
        /// device's settings entry.
        /// </summary>
        public void ExecuteSetExpectedLoadingTime( TimeSpan newValue )
        {
            ExpectedTotalLoading            = newValue;
        }

        private void LoadLoaderSiteSettings()
        {
            if ( Settings == null )
                return;

            // With no entries, no device, or no entry returned for the device,
            // ExpectedTotalLoading keeps its current value.
            if ( Settings.Entries.Count > 0 && Device != null )
            {
                var                         settings    = Settings.GetEntry( Device.Id );
                if ( settings != null )
                {
                    ExpectedTotalLoading                = settings.TotalLoading;
                }
            }
        }
        private void UpdateUtilisation()
        {
            // The cutoff is the wall clock in Present mode and the replay time in Past mode.
            var                                     nowTime                 = DateTime.UtcNow;
            if ( _root.TimeMode == TimeMode.Past )
            {
                nowTime                                                     = _root.UtcReplayTime;
            }

            // Without device data, Loading keeps its last value.
            if ( Data == null )
                return;

            Func<TimedStatusRecord, bool>           isValid                 = o =>
            {
                // Keeps this device's production records that ended before the cutoff and whose
                // state compares equal to Static; a record with no UtcEnd never passes, since a
                // lifted comparison with null is false.
                if ( o is ProductionStateRecord         productionStateRecord &&
                     Device != null &&
                     productionStateRecord.Device != null &&
                     productionStateRecord.Device.Id == Device.Id &&
                     productionStateRecord.UtcEnd < nowTime )
                {
                    return ProductionState.Static.CompareTo( productionStateRecord.State ) == 0;
                }
                return false;
            };
            // The query is deferred, so Count and Sum below each re-run the filter over the whole
            // history.
            var                                     ProductionStates        = _serverRoot.TimedStatusHistory.Where( o => isValid( o ) ).Cast<ProductionStateRecord>();

            if ( ProductionStates != null && ProductionStates.Count() > 0  )
            {
                var totalTicks                      = ProductionStates.Sum( r =>
                {
                    // Each record is clipped to the service window; with no window start,
                    // GetCurrentUtcDate() is the lower bound, and that value plus one day is the
                    // upper bound. Example: a record from 07:00 to 09:00 with a window starting at
                    // 08:00 adds one hour, and a record lying wholly outside the window gives a
                    // negative difference that Math.Max turns into zero.
                    var startTicks                  = r.UtcStart.HasValue ? Math.Max( ( _timeSpanService.TryGetUtcStartTime() ?? _timeSpanService.GetCurrentUtcDate()             ).Ticks, r.UtcStart.Value.Ticks ) : 0L;
                    var endTicks                    = r.UtcEnd.HasValue   ? Math.Min( ( _timeSpanService.TryGetUtcEndTime()   ?? _timeSpanService.GetCurrentUtcDate().AddDays( 1 ) ).Ticks, r.UtcEnd.Value.Ticks   ) : 0L;
                    return Math.Max( endTicks - startTicks, 0L );
                } );
                Loading = TimeSpan.FromTicks( totalTicks );
            }
            else
            {
                Loading = TimeSpan.Zero;
            }
        }

        public TimeSpan ExpectedTotalLoading
        {
            get                                     => _expectedTotalLoading;
            set
            {
                // Assigning the same value does nothing; otherwise the device's entry is created
                // if needed, and the settings are marked dirty only when the stored TotalLoading
                // differs from the new value.
                if ( _expectedTotalLoading != value )
                {
                    _expectedTotalLoading           = value;

                    if ( Settings != null && Device != null )
                    {
                        var settings                = Settings.GetEntryOrAddNew( Device.Id );
                        if ( settings.TotalLoading != value )
                        {
                            settings.TotalLoading   = value;
                            Settings.IsDirty        = true;
                        }
                    }

                    RaisePropertyChanged( nameof( ExpectedTotalLoading ) );
                }
            }
        }
        public TimeSpan Loading
        {
            get                                     => _loading;
            set
            {
                if ( _loading != value )
                {
                    _loading                        = value;
                    RaisePropertyChanged( nameof( Loading ) );
                }
            }
        }

        public DashboardSettings Settings
        {
            get                                 => _settings;
            // Private; assigned only in ViewLoaded and only while still null, so the first
            // settings object seen stays in use.
            private set
            {
                if ( value      != _settings )
                {
                    _settings                   = value;
                    RaisePropertyChanged( nameof( Settings ) );
                }
            }
        }
    }
}
