/*
 * Keeps an ordered list of a device's GPS positions that fall inside the timeline's visible
 * window, for a view to draw. The list stays empty until a ShowPositionFixTypeEvent names this
 * device. The model then registers with the server's position history reference counter and syncs
 * again whenever the device, the timeline state or the position history changes. Handlers are
 * attached on ViewLoaded and detached on ViewUnloaded, which also releases the counter
 * registration.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class PositionFixTypeTimelineViewModel : DeviceTimelineViewModel
    {
        #region Construction

        /// <summary>
        /// The list is updated in place rather than replaced, so bindings to it keep working and
        /// receive only the individual adds and removes.
        /// </summary>
        public ObservableCollection<GpsPosition> Positions { get; } = new ObservableCollection<GpsPosition>();

        #endregion

        #region Private Members

        private IEventAggregator _eventAggregator;
        private ServerRoot _serverRoot;
        /// <summary>
        /// Set by the show event; it decides whether SyncEvents fills the list and whether
        /// unloading must decrement the reference counter.
        /// </summary>
        private bool _showPositions;

        #endregion

        #region Public Methods

        public PositionFixTypeTimelineViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot) : base(serverRoot)
        {
            _eventAggregator = eventAggregator;
            _serverRoot = serverRoot;
        }

        public override void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateRegionContext)
        {
            base.ViewLoaded(device, timelineStateRegionContext);

            RegisterEventHandlers();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            UnregisterEventHandlers();

            if (_showPositions)
            {
                _serverRoot.PositionHistoryReferenceCounter.Decrement(this);
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();

            // Clearing first stops the merge in SyncEvents from keeping positions that belong to
            // the previous device.
            Positions.Clear();

            SyncEvents();
        }

        protected override void OnTimeLineStatePropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnTimeLineStatePropertyChanged(e);

            SyncEvents();
        }

        protected override void OnTimelineStateChanged()
        {
            base.OnTimelineStateChanged();

            SyncEvents();
        }

        #endregion

        #region Private Methods

        private void RegisterEventHandlers()
        {
            _serverRoot.PositionHistoryChanged += ServerRoot_EntitiesChanged;
            _eventAggregator.GetEvent<ShowPositionFixTypeEvent>().Subscribe(HandleShowPositionFixTypeEvent);
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.PositionHistoryChanged -= ServerRoot_EntitiesChanged;
            _eventAggregator.GetEvent<ShowPositionFixTypeEvent>().Unsubscribe(HandleShowPositionFixTypeEvent);
        }

        private void ServerRoot_EntitiesChanged(object sender, EntitiesChangedEventArgs<GpsPosition> e)
        {
            // A clear of the history empties the list directly, while any other change runs the
            // merge again.
            if (e.Action == EntitiesChangedAction.Clear)
            {
                Positions.Clear();
            }
            else
            {
                SyncEvents();
            }
        }

        private void SyncEvents()
        {
            if (_showPositions)
            {
                if (Data != null && TimelineState != null)
                {
                    var start = TimelineState.UtcStartTime;
                    var end = TimelineState.UtcEndTime;
                    var query = from p in Data.Positions.Values
                                where OverlapsTimeSpan(start, end, p)
                                select p;
                    // Merges the query into Positions by index, removing stale entries, inserting
                    // new ones and keeping those that match. Example: Positions is [A,B,C], A is
                    // now outside the window and the query yields [B,D]. A is removed, B matches,
                    // D is inserted before C, and the trailing C is then removed, giving [B,D].
                    int i = 0;
                    foreach (var p in query)
                    {
                        while (Positions.Count > i && !OverlapsTimeSpan(start, end, Positions[i]))
                        {
                            Positions.RemoveAt(i);
                        }

                        if (Positions.Count <= i)
                        {
                            Positions.Add(p);
                        }
                        else if (Positions[i] != p)
                        {
                            Positions.Insert(i, p);
                        }

                        i++;
                    }

                    while (Positions.Count > i)
                    {
                        Positions.RemoveAt(i);
                    }
                }
            }
            else
            {
                Positions.Clear();
            }
        }

        private static bool OverlapsTimeSpan(DateTime start, DateTime end, GpsPosition position)
        {
            // Both bounds are exclusive, so a position stamped exactly at the start or end time is
            // left out.
            return position.UtcDate < end && position.UtcDate > start;
        }

        private void HandleShowPositionFixTypeEvent(ShowPositionFixTypeEventArgs e)
        {
            // Only the first event for this model's device takes effect, so the counter is
            // incremented at most once per instance.
            if (e.Device == Device && !_showPositions)
            {
                _showPositions = true;
                _serverRoot.PositionHistoryReferenceCounter.Increment(this);
                SyncEvents();
            }
        }

        #endregion
    }
}
