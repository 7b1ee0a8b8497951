/*
 * Totals the time the selected device has spent in the Working utilisation state up to the current
 * or replay time, and shows whether it is working at that time. The expected working time it is
 * compared against is kept per device in the shared dashboard settings. UpdateUtilisation walks
 * the device's utilisation records up to the last enabled one at or before the cutoff, clips each
 * finished Working record to the time span service window and the cutoff, and adds the durations
 * into Worked. It reruns on load, on time mode or replay time changes, and on history changes that
 * contain delay records. ExpectedTotalWorked writes back to the settings and marks them dirty.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;
    using System;
    using System.Linq;

    public class WorkingTimeCardViewModel : DeviceContextViewModel
    {
        private ServerRoot              _serverRoot;
        private readonly Root           _root;
        private DashboardSettings       _settings;
        private TimeSpan                _expectedTotalWorked    = TimeSpan.FromHours( 0 );
        private ITimeSpanService        _timeSpanService;
        private TimeSpan                _worked                 = TimeSpan.Zero;
        /// <summary>
        /// Starts true and changes only when a record is found at or before the cutoff.
        /// </summary>
        private bool                    _isWorking              = true;


        public WorkingTimeCardViewModel( ServerRoot         serverRoot
                                       , Root               root
                                       , ITimeSpanService   timeSpanService ):
            base( serverRoot )
        {
            _serverRoot         = serverRoot;
            _root               = root;
            _timeSpanService    = timeSpanService;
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
            // Recalculates only when the changed items include a delay record.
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
        /// Goes through the setter, so the value is also stored in the device's settings entry.
        /// </summary>
        public void ExecuteSetExpectedWorkTime( TimeSpan newValue )
        {
            ExpectedTotalWorked = newValue;
        }

        private void LoadLoaderSiteSettings()
        {
            if ( Settings == null )
                return;

            // With no entries, no device, or no entry returned for the device, ExpectedTotalWorked
            // keeps its current value.
            if ( Settings.Entries.Count > 0 && Device != null )
            {
                var                         settings    = Settings.GetEntry( Device.Id );
                if ( settings != null )
                {
                    ExpectedTotalWorked                 = settings.TotalWorked;
                }
            }
        }
        private void UpdateUtilisation()
        {
            var                             nowTime                     = DateTime.UtcNow;
            // The cutoff is the wall clock in Present mode and the replay time in Past mode.
            if ( _root.TimeMode == TimeMode.Past  )
            {
                nowTime                                 = _root.UtcReplayTime;
            }

            if ( Data == null )
                return;

            var                             timeSpan                    = TimeSpan.Zero;

            // lastIndex is the position of that record among Values; when none is found, Worked
            // becomes zero and IsWorking keeps its value.
            if ( Data.UtilisationTimedStatusRecords.TryGetLastEnabledAtOrBefore( nowTime, out int lastIndex, out UtilisationRecord startRecord ) )
            {
                IsWorking                               = startRecord.State == UtilisationState.Working;

                // Take(lastIndex + 1) covers the records up to and including the one found.
                foreach ( var record in Data.UtilisationTimedStatusRecords.Values.Take( lastIndex + 1 ) )
                {
                    if ( record.State == UtilisationState.Working )
                    {
                        // A record without an end or without a start adds nothing, so a Working
                        // period still running is not counted.
                        if ( record.UtcEnd.HasValue )
                        {
                            if ( record.UtcStart.HasValue )
                            {
                                var     utcEnd      = _timeSpanService.TryGetUtcEndTime();
                                var     utcStart    = _timeSpanService.TryGetUtcStartTime();
                                // Clips to the service window: the earlier of window end and
                                // record end, and the later of window start and record start.
                                var     validEnd    = utcEnd.HasValue   && utcEnd.Value   < record.UtcEnd.Value   ? utcEnd.Value   : record.UtcEnd.Value;
                                var     validStart  = utcStart.HasValue && utcStart.Value > record.UtcStart.Value ? utcStart.Value : record.UtcStart.Value;
                                // The end is also capped at the cutoff. Example: a record from
                                // 06:00 to 10:00 with a window from 07:00 and a cutoff of 09:00
                                // adds 2 hours; a record starting after the cutoff, or one clipped
                                // to a negative length, adds zero.
                                var     duration    = ( validEnd > nowTime ? nowTime : validEnd ) - validStart;
                                timeSpan            = timeSpan.Add( validStart > nowTime || duration < TimeSpan.Zero ? TimeSpan.Zero : duration );
                            }
                        }
                    }
                }
            }

            // Assigned even when no record was found, which resets Worked to zero.
            Worked                                      = timeSpan;
        }

        public TimeSpan ExpectedTotalWorked
        {
            get                                 => _expectedTotalWorked;
            set
            {
                // Assigning the same value does nothing; otherwise the device's entry is created
                // if needed, and the settings are marked dirty only when the stored TotalWorked
                // differs from the new value.
                if ( _expectedTotalWorked != value )
                {
                    _expectedTotalWorked        = value;

                    if ( Settings != null && Device != null )
                    {
                        var settings            = Settings.GetEntryOrAddNew( Device.Id );

                        if ( settings.TotalWorked != value )
                        {
                            settings.TotalWorked    = value;
                            Settings.IsDirty        = true;
                        }
                    }

                    RaisePropertyChanged( nameof( ExpectedTotalWorked ) );
                }
            }
        }
        public TimeSpan Worked
        {
            get                                 => _worked;
            set
            {
                if ( _worked != value )
                {
                    _worked                     = value;
                    RaisePropertyChanged( nameof( Worked ) );
                }
            }
        }

        public DashboardSettings Settings
        {
            get                                 => _settings;
            // Private; assigned only in ViewLoaded and only while still null.
            private set
            {
                if ( value      != _settings )
                {
                    _settings                   = value;
                    RaisePropertyChanged( nameof( Settings ) );
                }
            }
        }

        public bool IsWorking
        {
            get                      => _isWorking; set
            {
                if ( _isWorking != value )
                {
                    _isWorking        = value;
                    RaisePropertyChanged( nameof( IsWorking ) );
                }
            }
        }
    }
}
