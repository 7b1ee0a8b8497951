/*
 * Counts the current unit's events by severity band and exposes the totals for binding. Changes to
 * the server's event entities, to the time mode and to the replay time all go through Update,
 * which merges bursts of changes into one recount queued on the UI dispatcher at Background
 * priority. ViewLoaded attaches the handlers and increments the events reference counter, and
 * ViewUnloaded undoes both, so each load must be matched by an unload.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class EventsUnitTimelineSummaryViewModel : PamsUnitContextViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ServerRoot _serverRoot;
        private bool _isUpdateDispatched;


        private string[] ISelectablePropertyNames =
        typeof(valtaZo.Sylar.Infrastructure.ISelectable).GetProperties().Select(p => p.Name).ToArray();


        public EventsUnitTimelineSummaryViewModel(ServerRoot serverRoot, IEventAggregator eventAggregator)
            : base(eventAggregator, serverRoot)
        {
            _eventAggregator = eventAggregator;
            _serverRoot = serverRoot;
        }

        public int UrgentSeverityEventsCount { get; private set; }
        public int HighSeverityEventsCount { get; private set; }
        public int LowSeverityEventsCount { get; private set; }
        public int JournalEventsCount { get; private set; }

        /// <summary>
        /// Sum of the three severity bands only; JournalEventsCount is left out. It has no
        /// notification of its own and is refreshed by the empty-name notification in DoUpdate.
        /// </summary>
        public int EventsCount
        {
            get { return UrgentSeverityEventsCount + HighSeverityEventsCount + LowSeverityEventsCount; }
        }

        public override void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);
            RegisterEventHandlers();
            // Paired with the Decrement in ViewUnloaded.
            _serverRoot.EventsReferenceCounter.Increment(this);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.EventsReferenceCounter.Decrement(this);
            UnregisterEventHandlers();
        }

        /// <summary>
        /// Recounts after a device change because DoUpdate filters on Unit.
        /// </summary>
        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Update();
        }

        private void RegisterEventHandlers()
        {
            Root.Instance.TimeModeChanged += Instance_TimeModeChanged;
            Root.Instance.ReplayTimeChanged += Instance_ReplayTimeChanged;
            _serverRoot.EventEntitiesChanged += ServerRoot_EventEntitiesChanged;
        }

        private void UnregisterEventHandlers()
        {
            Root.Instance.TimeModeChanged -= Instance_TimeModeChanged;
            Root.Instance.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            _serverRoot.EventEntitiesChanged -= ServerRoot_EventEntitiesChanged;
        }


        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            Update();
        }

        /// <summary>
        /// In Present mode a replay-time change is ignored; only in Past mode does it trigger a
        /// recount.
        /// </summary>
        private void Instance_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (Root.Instance.TimeMode == TimeMode.Past)
            {
                Update();
            }
        }

        private void ServerRoot_EventEntitiesChanged(object s, EntitiesChangedEventArgs<Event> obj)
        {
            Update();
        }

        /// <summary>
        /// The flag lets only one recount be queued at a time, so three changes that arrive before
        /// the dispatcher runs give a single DoUpdate. The flag is cleared before DoUpdate runs, so
        /// a change raised during the recount queues a new one.
        /// </summary>
        private void Update()
        {
            if (!_isUpdateDispatched)
            {
                _isUpdateDispatched = true;
                Application.Current.Dispatcher.BeginInvoke((ThreadStart)(() =>
                {
                    _isUpdateDispatched = false;
                    DoUpdate();
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// The counters are rebuilt from zero on every run; when Data is null they stay zero and
        /// the bindings are still refreshed.
        /// </summary>
        private void DoUpdate()
        {
            UrgentSeverityEventsCount = 0;
            HighSeverityEventsCount = 0;
            LowSeverityEventsCount = 0;
            JournalEventsCount = 0;

            if (Data != null)
            {
                foreach (var e in Data.Events)
                {
                    // An event counts only if its device belongs to this unit and its time is not
                    // after MaximumUtcDisplayTime. The time used is UtcStart, then UtcEnd when
                    // there is no start, then DateTime.MinValue when neither is set, so an event
                    // with no times always passes the time test.
                    if (e.Device != null && e.Device.Unit == Unit && (e.UtcStart ?? e.UtcEnd ?? DateTime.MinValue) <= Root.Instance.MaximumUtcDisplayTime)
                    {
                        // Bands are checked from the top: 200 is urgent, 150 is high, 64 is low,
                        // and 63 or less is journal.
                        if (e.Severity >= 192)
                        {
                            UrgentSeverityEventsCount += 1;
                        }
                        else if (e.Severity >= 128)
                        {
                            HighSeverityEventsCount += 1;
                        }
                        else if (e.Severity >= 64)
                        {
                            LowSeverityEventsCount += 1;
                        }
                        else
                        {
                            JournalEventsCount += 1;
                        }
                    }
                }
            }

            // An empty property name tells WPF bindings that every property changed, which also
            // refreshes the computed EventsCount.
            RaisePropertyChanged(string.Empty);
        }
    }
}
