namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.ViewModel;

    /// <summary>
    /// Defines a view model for active event navigator headers.
    /// </summary>
    public class ActiveEventNavigatorHeaderViewModel : NotificationObject
    {
        private readonly ServerRoot _serverRoot;
        private readonly valtaZo.Sylar.Infrastructure.Root _root;
        private readonly IEventAggregator _eventAggregator;
        private int _unacknowledgedActiveEventsCount;


        /// <summary>
        /// Initializes a new instance of class <see cref="ActiveEventNavigatorHeaderViewModel"/>.
        /// </summary>
        /// <param name="serverRoot">The <see cref="ServerRoot"/>.</param>
        /// <param name="root">The <see cref="Root"/>.</param>
        /// <param name="eventAggregator">The <see cref="IEventAggregator"/>.</param>
        public ActiveEventNavigatorHeaderViewModel(ServerRoot serverRoot, valtaZo.Sylar.Infrastructure.Root root, IEventAggregator eventAggregator)
        {
            _serverRoot = serverRoot;
            _root = root;
            _eventAggregator = eventAggregator;
        }


        /// <summary>
        /// Gets the number of unacknowledged active events.
        /// </summary>
        public int UnacknowledgedActiveEventsCount
        {
            get { return _unacknowledgedActiveEventsCount; }
            private set
            {
                if (value != _unacknowledgedActiveEventsCount)
                {
                    _unacknowledgedActiveEventsCount = value;
                    this.RaisePropertyChanged("UnacknowledgedActiveEventsCount");
                }
            }
        }


        /// <summary>
        /// Handles the loaded event.
        /// </summary>
        public void ViewLoaded()
        {
            this.RegisterEventHandlers();

            if (_root.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Present)
            {
                _serverRoot.LiveEventsReferenceCounter.Increment(this);
            }
            else
            {
                _serverRoot.EventsReferenceCounter.Increment(this);
            }

            this.Reset();
        }


        /// <summary>
        /// Handles the unloaded event.
        /// </summary>
        public void ViewUnloaded()
        {
            this.UnregisterEventHandlers();

            if (_root.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Present)
            {
                _serverRoot.LiveEventsReferenceCounter.Decrement(this);
            }
            else
            {
                _serverRoot.EventsReferenceCounter.Decrement(this);
            }
        }


        /// <summary>
        /// Registers the event handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _serverRoot.LiveEvents.CollectionChanged += LiveEvents_CollectionChanged;
            _serverRoot.EventEntitiesChanged += ServerRoot_EventEntitiesChanged;
            _root.TimeModeChanged += Root_TimeModeChanged;
            _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
        }


        /// <summary>
        /// Unregisters the event handlers.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            _serverRoot.LiveEvents.CollectionChanged -= LiveEvents_CollectionChanged;
            _serverRoot.EventEntitiesChanged -= ServerRoot_EventEntitiesChanged;
            _root.TimeModeChanged -= Root_TimeModeChanged;
            _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;

            foreach (Event ev in _serverRoot.LiveEvents)
            {
                ev.PropertyChanged -= ev_PropertyChanged;
            }

            foreach (Event ev in _serverRoot.Events)
            {
                ev.PropertyChanged -= ev_PropertyChanged;
            }
        }


        /// <summary>
        /// Handles the server root event entities changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EntitiesChangedEventArgs{Event}"/> instance containing the event data.</param>
        private void ServerRoot_EventEntitiesChanged(object sender, EntitiesChangedEventArgs<Event> e)
        {
            if (_root.TimeMode != valtaZo.Sylar.Infrastructure.TimeMode.Past)
            {
                return;
            }

            if (e.Action == EntitiesChangedAction.Clear)
            {
                foreach (Event ev in e.ChangedItems)
                {
                    ev.PropertyChanged -= ev_PropertyChanged;
                }
            }
            else if (e.Action == EntitiesChangedAction.Update)
            {
                foreach (Event ev in e.ChangedItems)
                {
                    ev.PropertyChanged += ev_PropertyChanged;
                }
            }
            else if (e.Action == EntitiesChangedAction.Remove)
            {
                foreach (Event ev in e.ChangedItems)
                {
                    ev.PropertyChanged -= ev_PropertyChanged;
                }
            }

            this.UpdatePastActiveEventsCount();
        }


        /// <summary>
        /// Handles the live events collection changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void LiveEvents_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_root.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Past)
            {
                return;
            }

            if (e.OldItems != null)
            {
                foreach (Event ev in e.OldItems.Cast<Event>())
                {
                    ev.PropertyChanged -= ev_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (Event ev in e.NewItems.Cast<Event>())
                {
                    ev.PropertyChanged += ev_PropertyChanged;
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.Reset();
            }
            else
            {
                this.UpdatePresentActiveEventsCount();
            }
        }


        /// <summary>
        /// Handles the event property changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ev_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAcknowledged")
            {
                if (_root.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Past)
                {
                    this.UpdatePastActiveEventsCount();
                }
                else
                {
                    this.UpdatePresentActiveEventsCount();
                }
            }
        }


        /// <summary>
        /// Handles the time mode changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Root_TimeModeChanged(object sender, System.EventArgs e)
        {
            if (_root.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Present)
            {
                _serverRoot.LiveEventsReferenceCounter.Increment(this);
                _serverRoot.EventsReferenceCounter.Decrement(this);
            }
            else
            {
                _serverRoot.LiveEventsReferenceCounter.Decrement(this);
                _serverRoot.EventsReferenceCounter.Increment(this);
            }

            this.Reset();
        }


        /// <summary>
        /// Handles the replay time changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Instance_ReplayTimeChanged(object sender, System.EventArgs e)
        {
            if (_root.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Past)
            {
                this.UpdatePastActiveEventsCount();
            }
        }


        /// <summary>
        /// Resets the count.
        /// </summary>
        private void Reset()
        {
            if (_root.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Present)
            {
                foreach (Event ev in _serverRoot.LiveEvents)
                {
                    ev.PropertyChanged += ev_PropertyChanged;
                }

                foreach (Event ev in _serverRoot.Events)
                {
                    ev.PropertyChanged -= ev_PropertyChanged;
                }

                this.UpdatePresentActiveEventsCount();
            }
            else
            {
                foreach (Event ev in _serverRoot.Events)
                {
                    ev.PropertyChanged += ev_PropertyChanged;
                }

                foreach (Event ev in _serverRoot.LiveEvents)
                {
                    ev.PropertyChanged -= ev_PropertyChanged;
                }

                this.UpdatePastActiveEventsCount();
            }
        }


        /// <summary>
        /// Updates the present active events count.
        /// </summary>
        private void UpdatePresentActiveEventsCount()
        {
            this.UnacknowledgedActiveEventsCount =
                _serverRoot.LiveEvents.Where(ev => !ev.IsAcknowledged).Count();
        }


        /// <summary>
        /// Updates the past active events count.
        /// </summary>
        private void UpdatePastActiveEventsCount()
        {
            this.UnacknowledgedActiveEventsCount =
                _serverRoot.Events.Where(ev =>
                    ((ev.UtcEnd > _root.UtcReplayTime || ev.UtcEnd == null) &&
                     ev.UtcStart <= _root.UtcReplayTime &&
                     !ev.IsAcknowledged)).Count();
        }
    }
}
