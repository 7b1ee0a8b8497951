/*
 * Builds a series of 15-minute buckets across the timeline window and fills each bucket with queue
 * time and waiting-on-truck time, both as totals and as averages per load cycle. ViewLoaded
 * subscribes to the shared timed status history and the time span service, creates the buckets and
 * computes them, and ViewUnloaded unsubscribes and clears everything. UpdateData walks the buckets
 * up to the current time and has ModifyWaitTimes recompute each one from the status history and
 * the loader load cycles in Data. It then publishes the stamped buckets into WaitTimes for the
 * chart. A time span change rebuilds all buckets through Refresh, while a history clear only
 * resets their values.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class CycleTimesGraphViewModel : ProductionDashboardChartViewModelBase
    {
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        private readonly ITimeSpanService _timeSpanService;
        /// <summary>
        /// Chart-facing collection indexed by each item's UtcTime; UpdateData checks Contains so
        /// that a bucket is added only once.
        /// </summary>
        private readonly IndexedObservableCollection<CycleTimesDataViewModel, DateTime> _waitTimes = new IndexedObservableCollection<CycleTimesDataViewModel, DateTime>(en => en.UtcTime);
        /// <summary>
        /// Holds every bucket, keyed by the time the bucket ends; the same item instances are later
        /// added to _waitTimes, so a recomputed bucket updates its chart entry in place.
        /// </summary>
        private readonly TimeSeries<CycleTimesDataViewModel> _waitTimesTimeSeries = new TimeSeries<CycleTimesDataViewModel>();

        public CycleTimesGraphViewModel(ServerRoot serverRoot, Root root, ITimeSpanService timeSpanService, IEventAggregator eventAggregator)
            : base(serverRoot, eventAggregator)
        {
            _serverRoot = serverRoot;
            _root = root;
            _timeSpanService = timeSpanService;
            // Sets the chart's value range to -900 through 900; CalculateValueAtMousePosition and
            // CheckValueWithinRange both read these limits.
            SetMinMaxValue(-900, 900);
        }

        public void ViewLoaded(Device device, ObservableObject<Object> timelineStateContext)
        {
            // Runs before InitializeTimeSeries, which reads TimelineState to lay out the buckets.
            base.ViewLoaded(device, timelineStateContext);
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
            _timeSpanService.Changed += TimeSpanService_Changed;

            InitializeTimeSeries();
            UpdateData();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
            _timeSpanService.Changed -= TimeSpanService_Changed;
            // Empties both collections so that a later load starts from fresh buckets.
            ClearCycleTimes();
            ClearProductionStates();
        }

        private void ServerRoot_TimedStatusHistoryChanged(Object sender, EntitiesChangedEventArgs<TimedStatusRecord> e)
        {
            // An update recomputes every elapsed bucket, and a removal does so only if a
            // production state record was removed, since only those feed the calculations. A clear
            // resets the values but keeps the buckets; other actions are ignored.
            if (e.Action == EntitiesChangedAction.Update)
            {
                UpdateData();
            }

            if (e.Action == EntitiesChangedAction.Remove)
            {
                if (e.ChangedItems.Any(r => r is ProductionStateRecord))
                {
                    UpdateData();
                }
            }

            if (e.Action == EntitiesChangedAction.Clear)
            {
                ClearProductionStates();
            }
        }

        private void TimeSpanService_Changed(Object sender, TimeSpanChangedArgs e)
        {
            // A changed time span moves the timeline window, so the buckets are rebuilt rather
            // than updated.
            Refresh();
        }

        private void ClearCycleTimes()
        {
            WaitTimes.Clear();
            _waitTimesTimeSeries.Clear();
        }

        private void InitializeTimeSeries()
        {
            // Steps from the window start in 15-minute increments and excludes the end, so a 06:00
            // to 08:00 window yields eight keys, 06:00 through 07:45. The Contains check makes a
            // repeated call add only the missing keys.
            for (DateTime i = this.TimelineState.UtcStartTime; i < this.TimelineState.UtcEndTime; i = i.AddMinutes(15))
            {
                if (!_waitTimesTimeSeries.Keys.Contains(i))
                {
                    _waitTimesTimeSeries.TryAdd(i, new CycleTimesDataViewModel());
                }
            }
        }

        private void UpdateData()
        {
            // Refresh and ViewUnloaded clear the series, so it is rebuilt here before use.
            if (_waitTimesTimeSeries.Count == 0)
            {
                InitializeTimeSeries();
            }

            foreach (var t in _waitTimesTimeSeries.Keys)
            {
                // Buckets ending after now have not elapsed yet, so the loop stops at the first
                // such key and skips every key after it.
                if (t > DateTime.UtcNow)
                {
                    break;
                }

                // Each key marks the end of its bucket, so key 10:15 covers 10:00 to 10:15.
                var intervalStart = t.AddMinutes(-15);

                if (_waitTimesTimeSeries.TryGetValue(t, out var waitTimesModel))
                {
                    ModifyWaitTimes(waitTimesModel, intervalStart, t);
                }
            }

            // Only buckets that ModifyWaitTimes has stamped with a UtcTime are charted; a bucket
            // that was never stamped keeps the default time and stays out.
            var waitTimeData = _waitTimesTimeSeries.Values.Where(w => w.UtcTime != default(DateTime));

            foreach (var data in waitTimeData)
            {
                if (data != null && !_waitTimes.Contains(data))
                {
                    WaitTimes.Add(data);
                    HasData = true;
                }
            }
        }

        private void ModifyWaitTimes(CycleTimesDataViewModel existing, DateTime intervalStart, DateTime t)
        {
            var queueTime = TimeSpan.MinValue;
            queueTime = this.CalculateQueueTime(intervalStart, t);

            var waitingonTruckTime = TimeSpan.MinValue;
            waitingonTruckTime = this.CalculateWaitTime(intervalStart, t);

            // The cycle count is clamped to at least 1, so a bucket without load cycles divides by
            // 1 and its average equals its total. For example, 600 s of queue time over 4 cycles
            // averages 150 s.
            var loadCyclesInRange = Math.Max(this.GetLoadCyclesForPeriod(intervalStart, t), 1);
            var averageQueueTime = TimeSpan.FromSeconds(Math.Round(queueTime.TotalSeconds / loadCyclesInRange)) ;
            var averageWaitingTime = TimeSpan.FromSeconds(Math.Round(waitingonTruckTime.TotalSeconds / loadCyclesInRange));

            // Fields are written only when a value differs, and the UtcTime stamp is set only in
            // this branch.
            if (existing.QueueTime != queueTime || existing.WaitingOnTruckTime != waitingonTruckTime
                || existing.AvgQueueTime != averageQueueTime || existing.AvgWaitingOnTruckTime != averageWaitingTime)
            {
                existing.QueueTime = queueTime;
                existing.WaitingOnTruckTime = waitingonTruckTime;
                existing.AvgQueueTime = averageQueueTime;
                existing.AvgWaitingOnTruckTime = averageWaitingTime;
                // Plots the point at the bucket's midpoint, so key 10:15 is drawn at 10:07:30.
                existing.UtcTime = t.AddMinutes(-7.5);
            }
        }

        private TimeSpan CalculateQueueTime(DateTime intervalStart, DateTime t)
        {
            // Without load cycle data no trucks can be matched, so the queue time is zero.
            if (this.Data == null)
            {
                return TimeSpan.Zero;
            }

            // Keeps on-shift production state records of any device that overlap the bucket; the
            // filter only requires this view's Device to be set and never compares against it.
            var prodStates = _serverRoot.TimedStatusHistory
                .Where(o =>
                {
                    TimedStatusRecord record = o;

                    if (record is ProductionStateRecord && this.Device != null && record.Device != null)
                    {
                        // On nullable times a lifted comparison with null yields false, so records
                        // with a missing start or end are left out of the sum.
                        if (record.UtcStart < t && record.UtcEnd > intervalStart)
                        {
                            return ProductionState.OnShift.CompareTo(((ProductionStateRecord)record).State) == 0;
                        }
                    }

                    return false;
                }).Cast<ProductionStateRecord>();

            // A truck counts when one of its enabled load cycles overlaps the bucket, and its
            // on-shift time within the bucket becomes queue time.
            var loadCycles = this.Data.LoaderLoadCycles.Values.Where(lc => lc.UtcEnd > intervalStart && lc.UtcStart <= t && lc.IsEnabled);
            var truckIds = loadCycles.Select(lc => lc.Device.Id).ToArray();
            var relevant = prodStates.Where(pr => truckIds.Any(trid => trid == pr.Device.Id));

            if (relevant.Count() == 0)
            {
                return TimeSpan.Zero;
            }
            // Each record adds only its overlap with the bucket, so a record from 09:55 to 10:05
            // adds 5 minutes to the 10:00 to 10:15 bucket. Overlaps from several trucks are
            // summed, so the total can exceed 15 minutes.
            var queueTime = TimeSpan.FromTicks(relevant.Sum(r => (Math.Min(r.UtcEnd.Value.Ticks, t.Ticks)) - (Math.Max(r.UtcStart.Value.Ticks, intervalStart.Ticks))));

            return queueTime;
        }

        private TimeSpan CalculateWaitTime(DateTime intervalStart, DateTime t)
        {
            var relevant = _serverRoot.TimedStatusHistory
                .Where(o =>
                {
                    TimedStatusRecord record = o;

                    // Unlike the queue filter, this keeps only waiting-on-truck records of this
                    // view's own device.
                    if (record is ProductionStateRecord && this.Device != null && record.Device != null && record.Device.Id == this.Device.Id)
                    {
                        if (record.UtcStart < t && record.UtcEnd > intervalStart)
                        {
                            return ProductionState.WaitingOnTruck.CompareTo(((ProductionStateRecord)record).State) == 0;
                        }
                    }

                    return false;
                });

            if (relevant.Count() == 0)
            {
                return TimeSpan.Zero;
            }
            // Clips each record to the bucket in the same way as the queue time.
            var waitTime = TimeSpan.FromTicks(relevant.Sum(r => (Math.Min(r.UtcEnd.Value.Ticks, t.Ticks)) - (Math.Max(r.UtcStart.Value.Ticks, intervalStart.Ticks))));
            
            return waitTime;
        }

        private int GetLoadCyclesForPeriod(DateTime startTime, DateTime endTime)
        {
            if (this.Data == null)
            {
                return 0;
            }

            // Counts enabled cycles by load time within (start, end], so a cycle loaded exactly at
            // 10:15 belongs to the bucket ending at 10:15.
            return this.Data.LoaderLoadCycles.Values.Where(lc => lc.UtcLoad > startTime && lc.UtcLoad <= endTime && lc.IsEnabled).Count();
        }

        private void ClearProductionStates()
        {
            // Resets the values to TimeSpan.MinValue but leaves the items in WaitTimes until the
            // next recompute.
            foreach (var waitTime in WaitTimes)
            {
                waitTime.WaitingOnTruckTime = TimeSpan.MinValue;
                waitTime.QueueTime = TimeSpan.MinValue;
                waitTime.AvgWaitingOnTruckTime = TimeSpan.MinValue;
                waitTime.AvgQueueTime = TimeSpan.MinValue;
            }
        }

        internal void CalculateValueAtMousePosition(double ActualHeight, double mouseY)
        {
            // upperLimit is the pixel offset of the zero line from the top, which is 180 for a
            // 360-pixel height and a range of -900 to 900. The value is the mouse's distance from
            // that line converted back to units, so mouseY 90 and mouseY 270 both give 450 because
            // the absolute value drops the sign.
            var upperLimit = (ActualHeight / (Math.Abs(MinValue) + MaxValue) * MaxValue);
            ValueAtMousePosition = Math.Abs((Math.Abs(MinValue) + MaxValue) / ActualHeight * (upperLimit - mouseY));
        }

        protected override bool CheckValueWithinRange()
        {
            // Only the upper bound is checked, because the absolute value above keeps the readout
            // from going negative.
            return ValueAtMousePosition <= MaxValue;
        }

        protected override void Refresh()
        {
            // Clearing first empties the series, so UpdateData rebuilds the buckets for the new
            // window before the base refresh runs.
            ClearCycleTimes();
            UpdateData();
            base.Refresh();
        }

        public ObservableCollection<CycleTimesDataViewModel> WaitTimes
        {
            get { return _waitTimes; }
        }
    }
}
