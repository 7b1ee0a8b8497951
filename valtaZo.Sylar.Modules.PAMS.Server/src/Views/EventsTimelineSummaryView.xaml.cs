/*
 * Timeline summary control and its view model that count events by severity band. While the view
 * is loaded, the view model listens to time mode, replay time and event list changes, holds a
 * reference on the server's events counter, and recounts on each change. Update keeps only events
 * dated at or before the maximum display time and raises one change notification for all the
 * counts.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Timeline summary of the events of all devices up to the display time, by severity.
    /// </summary>
    internal partial class EventsTimelineSummaryView : UserControl
    {
        public EventsTimelineSummaryView()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.ViewLoaded();
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public EventsTimelineSummaryViewModel Model
        {
            get { return DataContext as EventsTimelineSummaryViewModel; }
            set { DataContext = value; }
        }
    }

    internal class EventsTimelineSummaryViewModel : NotificationObject
    {
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;

        public EventsTimelineSummaryViewModel(ServerRoot serverRoot, Root root)
        {
            _serverRoot = serverRoot;
            _root = root;
        }

        public int UrgentSeverityEventsCount { get; private set; }
        public int HighSeverityEventsCount { get; private set; }
        public int LowSeverityEventsCount { get; private set; }
        public int JournalEventsCount { get; private set; }

        public void ViewLoaded()
        {
            _root.TimeModeChanged += Root_Changed;
            _root.ReplayTimeChanged += Root_Changed;
            _serverRoot.EventEntitiesChanged += ServerRoot_EventEntitiesChanged;
            // Registers this view model as a user of the events. ViewUnloaded must decrement with
            // the same instance.
            _serverRoot.EventsReferenceCounter.Increment(this);
            Update();
        }

        public void ViewUnloaded()
        {
            _root.TimeModeChanged -= Root_Changed;
            _root.ReplayTimeChanged -= Root_Changed;
            _serverRoot.EventEntitiesChanged -= ServerRoot_EventEntitiesChanged;
            _serverRoot.EventsReferenceCounter.Decrement(this);
        }

        private void Root_Changed(object sender, EventArgs e) => Update();
        private void ServerRoot_EventEntitiesChanged(object sender, EntitiesChangedEventArgs<Event> e) => Update();

        /// <summary>
        /// Counts the events that started by the maximum display time, with the same severity bands as the unit summary.
        /// </summary>
        public void Update()
        {
            // An event is dated by its start time and falls back to its end time. With neither,
            // DateTime.MinValue means it is always counted.
            var severities = _serverRoot.Events.Where(e => (e.UtcStart ?? e.UtcEnd ?? DateTime.MinValue) <= _root.MaximumUtcDisplayTime).Select(e => e.Severity).ToList();
            // Bands are 192 and above for urgent, 128 to 191 for high, 64 to 127 for low and below
            // 64 for journal. For example, severity 150 counts as high.
            UrgentSeverityEventsCount = severities.Count(s => s >= 192);
            HighSeverityEventsCount = severities.Count(s => s >= 128 && s < 192);
            LowSeverityEventsCount = severities.Count(s => s >= 64 && s < 128);
            JournalEventsCount = severities.Count(s => s < 64);
            // An empty property name tells bindings that every property changed. This is needed
            // because the count setters raise nothing themselves.
            RaisePropertyChanged(string.Empty);
        }
    }
}
