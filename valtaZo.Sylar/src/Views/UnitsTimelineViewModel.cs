/*
 * Subscribes to time span changes and active site changes in ViewLoaded and removes both in
 * ViewUnloaded. Loading also builds the units view and resets the timeline at once. A change of
 * the active site rebuilds the sorted units view. A change of the time span resets both timeline
 * states.
 */
using System;
using System.ComponentModel;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// The model of the timeline view: the units of the active site by name and the shown time span, which returns
    /// to the time span of the time span service whenever that changes.
    /// </summary>
    internal class UnitsTimelineViewModel : NotificationObject
    {
        private readonly ITimeSpanService _timeSpanService;
        private readonly ITimeService _timeService;
        private readonly Root _root;
        private ICollectionView _units;

        public UnitsTimelineViewModel(ITimeSpanService timeSpanService, ITimeService timeService, Root root)
        {
            _timeSpanService = timeSpanService;
            _timeService = timeService;
            _root = root;
        }

        /// <summary>
        /// TimelineState is the span currently shown, while HomeTimelineState is the span it is
        /// reset to.
        /// </summary>
        public TimelineState TimelineState { get; } = new TimelineState();

        public TimelineState HomeTimelineState { get; } = new TimelineState();

        public ICollectionView Units
        {
            get { return _units; }
            private set
            {
                _units = value;
                RaisePropertyChanged("Units");
            }
        }

        public void ViewLoaded()
        {
            _timeSpanService.Changed += TimeSpanService_Changed;
            _root.ActiveSiteChanged += Root_ActiveSiteChanged;
            UpdateUnits();
            UpdateTimelineState();
        }

        public void ViewUnloaded()
        {
            _timeSpanService.Changed -= TimeSpanService_Changed;
            _root.ActiveSiteChanged -= Root_ActiveSiteChanged;
        }

        private void UpdateUnits()
        {
            // A new view is built on each call because the active site, and with it the source
            // collection, may have changed.
            var units = new ListCollectionViewEx(_root.ActiveSite.Units);
            units.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            Units = units;
        }

        private void UpdateTimelineState()
        {
            // A missing end falls back to the current time and a missing start to one day before
            // the end; if neither is set and it is now 12:00, the span runs from 12:00 the
            // previous day to 12:00 now.
            var end = _timeSpanService.TryGetUtcEndTime() ?? _timeService.UtcNow;
            var start = _timeSpanService.TryGetUtcStartTime() ?? end.AddDays(-1);
            HomeTimelineState.Set(start, end);
            // The shown state is set from the home state, so any pan or zoom applied to it is
            // discarded.
            TimelineState.Set(HomeTimelineState);
        }

        private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            UpdateTimelineState();
        }

        private void Root_ActiveSiteChanged(object sender, EventArgs e)
        {
            UpdateUnits();
        }
    }
}
