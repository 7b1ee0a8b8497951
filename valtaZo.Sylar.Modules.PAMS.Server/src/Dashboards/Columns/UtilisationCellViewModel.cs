/*
 * Cell model that sums a device's working and idle time from its utilisation status records. The
 * records are clipped to the span from the time span service's start to Root's maximum display
 * time. BindDevice registers this instance with the shared timed-status history reference counter.
 * It also subscribes to history, replay-time, time-mode and span changes, each of which calls
 * Update. UnbindDevice undoes each of these steps, so calls must be paired.
 */
using System;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    /// <summary>
    /// Working and idle time of a device from the start of the time span up to the display time, and the working share of both.
    /// </summary>
    public class UtilisationCellViewModel : DataCellViewModelBase
    {
        private readonly Root _root;
        private readonly ITimeSpanService _timeSpanService;
        private TimeSpan _workingTime;
        private TimeSpan _idleTime;

        public UtilisationCellViewModel(Device device, ServerRoot serverRoot, Root root, ITimeSpanService timeSpanService)
            : base(device, serverRoot)
        {
            _root = root;
            _timeSpanService = timeSpanService;
        }

        public override void BindDevice()
        {
            // The counter is incremented and later decremented with this instance as the key, so
            // each bound cell registers once.
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
            _root.ReplayTimeChanged += Root_TimeChanged;
            _root.TimeModeChanged += Root_TimeChanged;
            _timeSpanService.Changed += TimeSpanService_Changed;
            Update();
        }

        public override void UnbindDevice()
        {
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
            _root.ReplayTimeChanged -= Root_TimeChanged;
            _root.TimeModeChanged -= Root_TimeChanged;
            _timeSpanService.Changed -= TimeSpanService_Changed;
        }

        private void ServerRoot_TimedStatusHistoryChanged(object sender, EntitiesChangedEventArgs<TimedStatusRecord> e)
        {
            // A cleared history, or a change that includes any UtilisationRecord, triggers a
            // recalculation. Changes to other status records are ignored.
            if (e.Action == EntitiesChangedAction.Clear || e.ChangedItems.OfType<UtilisationRecord>().Any())
                Update();
        }

        private void Root_TimeChanged(object sender, EventArgs e)
        {
            Update();
        }

        private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            Update();
        }

        private void Update()
        {
            var working = TimeSpan.Zero;
            var idle = TimeSpan.Zero;
            var utcStart = _timeSpanService.TryGetUtcStartTime();
            var data = _serverRoot.GetDeviceData(_device);

            // Without device data or a start time the totals stay zero. The notifications below
            // are still raised, so the cell shows zero.
            if (data != null && utcStart.HasValue)
            {
                var utcEnd = _root.MaximumUtcDisplayTime;
                // Keeps records that overlap the window. Lifted comparisons are false when a
                // record's start or end is missing, so the .Value reads below only see records
                // with both.
                foreach (var record in data.UtilisationTimedStatusRecords.Values.Where(u => u.UtcEnd > utcStart && u.UtcStart < utcEnd))
                {
                    // Each record is clipped to the window, from the later of the two starts to
                    // the earlier of its end and the display time. Example: a record from 08:00 to
                    // 11:00 in a window from 09:00 to 10:30 counts 1.5 hours.
                    var start = record.UtcStart.Value > utcStart.Value ? record.UtcStart.Value : utcStart.Value;
                    var duration = (record.UtcEnd.Value < utcEnd ? record.UtcEnd.Value : utcEnd) - start;
                    // States other than Working and Idle add to neither total.
                    if (record.State == UtilisationState.Working)
                        working += duration;
                    else if (record.State == UtilisationState.Idle)
                        idle += duration;
                }
            }

            _workingTime = working;
            _idleTime = idle;
            RaisePropertyChanged("WorkingTime");
            RaisePropertyChanged("IdleTime");
            RaisePropertyChanged("Utilisation");
        }

        public TimeSpan WorkingTime => _workingTime;

        public TimeSpan IdleTime => _idleTime;

        /// <summary>Working time as a percentage of working and idle time.</summary>
        public double Utilisation => _workingTime + _idleTime > TimeSpan.Zero ? 100.0 * _workingTime.Ticks / (_workingTime + _idleTime).Ticks : 0;
    }
}
