/*
 * Shows how much of the selected time span the devices spent working and how much idle. The view
 * passes its Loaded and Unloaded events on to the view model. While the view is loaded, the view
 * model listens for changes to the replay time, the time span and the status history, and it
 * increments the server root's status-history reference counter. Each of these changes reruns
 * Update, which recomputes both totals from the history and raises one notification for every
 * property.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Unity;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Timeline summary of the working and idle time of all devices in the selected time span.
    /// </summary>
    internal partial class UtilisationTimelineSummaryView : UserControl
    {
        public UtilisationTimelineSummaryView()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.ViewLoaded();
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity injects the view model through this setter, and the view model is stored only as
        /// the DataContext. The Loaded and Unloaded handlers call it without a null check, so it
        /// must be set before the view loads.
        /// </summary>
        [Dependency]
        public UtilisationTimelineSummaryViewModel Model
        {
            get { return DataContext as UtilisationTimelineSummaryViewModel; }
            set { DataContext = value; }
        }
    }

    internal class UtilisationTimelineSummaryViewModel : NotificationObject
    {
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        private readonly ITimeSpanService _timeSpanService;

        public UtilisationTimelineSummaryViewModel(ServerRoot serverRoot, Root root, ITimeSpanService timeSpanService)
        {
            _serverRoot = serverRoot;
            _root = root;
            _timeSpanService = timeSpanService;
        }

        public TimeSpan WorkingTime { get; private set; }
        public TimeSpan IdleTime { get; private set; }
        public TimeSpan TotalTime => WorkingTime + IdleTime;

        /// <summary>
        /// Each subscription and the Increment made here is undone in ViewUnloaded, so the two
        /// methods must stay paired. Update runs at the end so the totals are current as soon as
        /// the view appears.
        /// </summary>
        public void ViewLoaded()
        {
            _root.ReplayTimeChanged += Root_Changed;
            _timeSpanService.Changed += TimeSpanService_Changed;
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
            Update();
        }

        public void ViewUnloaded()
        {
            _root.ReplayTimeChanged -= Root_Changed;
            _timeSpanService.Changed -= TimeSpanService_Changed;
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
        }

        private void Root_Changed(object sender, EventArgs e) => Update();
        private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e) => Update();
        private void ServerRoot_TimedStatusHistoryChanged(object sender, EntitiesChangedEventArgs<TimedStatusRecord> e) => Update();

        /// <summary>
        /// Adds up the enabled utilisation records clipped to the window from the time span's start to the maximum display time.
        /// </summary>
        public void Update()
        {
            var working = TimeSpan.Zero;
            var idle = TimeSpan.Zero;
            // If the time span has no start, both totals stay zero.
            var start = _timeSpanService.TryGetUtcStartTime();
            if (start.HasValue)
            {
                var end = _root.MaximumUtcDisplayTime;
                // Keeps only the records that overlap the window from start to end. A record with
                // no start or no end fails these lifted comparisons and is skipped.
                foreach (var record in _serverRoot.TimedStatusHistory.OfType<UtilisationRecord>().Where(r => r.IsEnabled && r.UtcEnd > start && r.UtcStart < end))
                {
                    // Clips each record to the window. For example, a record from 09:00 to 11:00
                    // with start 10:00 and end 10:30 gives from 10:00 and a duration of 30
                    // minutes.
                    var from = record.UtcStart.Value > start.Value ? record.UtcStart.Value : start.Value;
                    var duration = (record.UtcEnd.Value < end ? record.UtcEnd.Value : end) - from;
                    // Records in any other state are not counted, so TotalTime can be shorter than
                    // the window.
                    if (record.State == UtilisationState.Working)
                        working += duration;
                    else if (record.State == UtilisationState.Idle)
                        idle += duration;
                }
            }
            WorkingTime = working;
            IdleTime = idle;
            // An empty property name tells bindings that every property changed, so WorkingTime,
            // IdleTime and the derived TotalTime refresh together.
            RaisePropertyChanged(string.Empty);
        }
    }
}
