/*
 * Keeps a map overlay view of server events in step with shared application state while that view
 * is loaded. The constructor hands the view the server's event collection once. ViewLoaded records
 * the map, attaches handlers and increments the events reference counter. ViewUnloaded detaches
 * the same handlers and decrements it. While attached, a change of highlighted object redraws the
 * old and new events, a change to any event code's ShowEvents redraws everything, an area message
 * selects the matching events and a location message clears the selection.
 */
using System.Windows;
using System.Linq;
using System.Collections.Specialized;
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class EventsMapOverlayPresenter
    {
        #region Instance Fields

        private readonly IEventAggregator _eventAggregator;
        private readonly IMapOverlaySettingsService _mapOverlaySettingsService;

        private readonly Root _root;

        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// Event codes that currently have this presenter's ShowEventsChanged handler attached.
        /// Detaching walks this list rather than the live master-data collection, so codes already
        /// removed from master data are still detached.
        /// </summary>
        private readonly List<EventCodeInfo> _subscribedEventCodes = new List<EventCodeInfo>();
        /// <summary>
        /// Assigned in ViewLoaded and stays null until then. It gives the spatial reference used by
        /// HandleArea and the map compared in the subscription filters.
        /// </summary>
        private Map _map;

        #endregion

        public EventsMapOverlayPresenter(
            IEventsMapOverlayView view,
            IEventAggregator eventAggregator,
            IMapOverlaySettingsService mapOverlaySettingsService,
            Root root,
            ServerRoot serverRoot)
        {
            View = view;
            View.Presenter = this;
            _eventAggregator = eventAggregator;
            _mapOverlaySettingsService = mapOverlaySettingsService;
            _root = root;
            _serverRoot = serverRoot;

            // The entity collection is set only once, here, before the view is loaded.
            View.SetEntities(_serverRoot.Events);
        }

        public IEventsMapOverlayView View { get; private set; }

        #region Instance Members

        #region Map Handling

        public void ViewLoaded(Map map)
        {
            _map = map;
            RegisterEventHandlers();

            // Each ViewLoaded must be matched by one ViewUnloaded so that this increment and the
            // decrement there cancel out.
            _serverRoot.EventsReferenceCounter.Increment(this);
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();

            _serverRoot.EventsReferenceCounter.Decrement(this);
        }
        #endregion

        void RegisterEventHandlers()
        {
            _root.HighlightedObjectChanged += Instance_HighlightedObjectChanged;
            _serverRoot.MasterData.EventCodeInfos.CollectionChanged += EventCodes_CollectionChanged;
            foreach (var eventCode in _serverRoot.MasterData.EventCodeInfos)
            {
                eventCode.ShowEventsChanged += eventCode_ShowEventsChanged;
                _subscribedEventCodes.Add(eventCode);
            }
            // The filter accepts messages sent to no particular map (Map null) or to this
            // presenter's map, so area and location messages for other maps are ignored. The false
            // argument makes Prism keep only a weak reference to the handler, and the handler runs
            // on the UI thread.
            _eventAggregator.GetEvent<AreaEvent>().Subscribe(HandleArea, ThreadOption.UIThread, false, e => e.Map == null || e.Map == _map);
            _eventAggregator.GetEvent<LocationEvent>().Subscribe(HandleLocation, ThreadOption.UIThread, false, e => e.Map == null || e.Map == _map);
        }

        void UnregisterEventHandlers()
        {
            _root.HighlightedObjectChanged -= Instance_HighlightedObjectChanged;
            _serverRoot.MasterData.EventCodeInfos.CollectionChanged -= EventCodes_CollectionChanged;
            foreach (var eventCode in _subscribedEventCodes)
            {
                eventCode.ShowEventsChanged -= eventCode_ShowEventsChanged;
            }
            _subscribedEventCodes.Clear();
            // The aggregator subscriptions are removed explicitly here, so messages stop on
            // unload.
            _eventAggregator.GetEvent<AreaEvent>().Unsubscribe(HandleArea);
            _eventAggregator.GetEvent<LocationEvent>().Unsubscribe(HandleLocation);
        }

        void HandleArea(AreaEventArgs e)
        {
            // Selects events whose location in the map's spatial reference falls inside the area,
            // whose device has a unit showing related data, that start no later than the maximum
            // display time, and whose event code is absent or has ShowEvents set. The full
            // collection is passed as well, presumably so SelectionHelper can handle events
            // outside the match.
            SelectionHelper.Select(_serverRoot.Events.Where(ent => ent.HasLocation(_map.Srs) && e.Area.Contains(ent.GetLocation(_map.Srs)) && ent.Device.Unit != null && (ent.Device.Unit.ShowRelatedData) && (ent.UtcStart <= _root.MaximumUtcDisplayTime) && (ent.EventCodeInfo == null || ent.EventCodeInfo.ShowEvents)), _serverRoot.Events);
        }

        void HandleLocation(LocationEventArgs e)
        {
            _serverRoot.Events.Deselect();
        }

        void Instance_HighlightedObjectChanged(object sender, HighlightedObjectChangedEventArgs e)
        {
            // Both the previously and the newly highlighted object are redrawn, so the old one
            // loses its highlight and the new one gains it. Objects that are not events are
            // skipped.
            RedrawEventIfInView(e.OldObject as Event);
            RedrawEventIfInView(e.NewObject as Event);
        }
        
        void RedrawEventIfInView(Event ev)
        {
            if(ev != null && View.HasEntity(ev))
            {
                View.RedrawEvent(ev);
            }
        }

        #region Event Codes Change Handling

        void EventCodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (EventCodeInfo eventCode in e.OldItems.Cast<EventCodeInfo>())
                {
                    eventCode.ShowEventsChanged -= eventCode_ShowEventsChanged;
                    _subscribedEventCodes.Remove(eventCode);
                }
            }
            if (e.NewItems != null)
            {
                foreach (EventCodeInfo eventCode in e.NewItems.Cast<EventCodeInfo>())
                {
                    eventCode.ShowEventsChanged += eventCode_ShowEventsChanged;
                    _subscribedEventCodes.Add(eventCode);
                }
            }
            // A Reset carries no OldItems, so the handlers are detached from every tracked code
            // and then attached again to whatever the collection now holds.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var eventCode in _subscribedEventCodes)
                {
                    eventCode.ShowEventsChanged -= eventCode_ShowEventsChanged;
                }
                _subscribedEventCodes.Clear();
                foreach (var eventCode in _serverRoot.MasterData.EventCodeInfos)
                {
                    eventCode.ShowEventsChanged += eventCode_ShowEventsChanged;
                    _subscribedEventCodes.Add(eventCode);
                }
            }
        }

        void eventCode_ShowEventsChanged(object sender, EventArgs e)
        {
            // Any code's visibility can affect many events, so the whole overlay is redrawn rather
            // than single events.
            View.DispatchRedrawEvents();
        }
        #endregion
        #endregion
    }
}
