/*
 * Drives the maintenance dashboard grid. On view load it rebuilds one row per enabled device that
 * has a unit, seeds the active events, subscribes to server and site events and loads the shared
 * settings; on unload it unsubscribes and saves. Active events follow live events and, in past
 * mode, are filtered by replay time. Selected device names from UpdateSelection are compared with
 * the stored maintenance selection to mark the settings dirty, then written back and saved when a
 * site change starts or the view unloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards
{
    public class MaintenanceDashboardViewModel : DataGridControlViewModel<DashboardEntityViewModel>
    {
        private readonly ITimeSpanService _timeSpanService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISitesService _siteService;
        /// <summary>
        /// Name under which the settings are saved through the site service for each site.
        /// </summary>
        private static string _settingsFileName = "DashboardSettingsController";
        /// <summary>
        /// Refers to the instance read from _serverRoot.DashboardSettings at the last load; it is
        /// re-read after every site change.
        /// </summary>
        private DashboardSettings _settings;

        private ObservableCollection<Event> _activeEvents = new ObservableCollection<Event>();
        private ObservableCollection<Event> _filteredEvents = new ObservableCollection<Event>();
        private ObservableCollection<DefectReport> _activeDefects = new ObservableCollection<DefectReport>();

        public event EntitiesChangedEventHandler<DashboardEntityViewModel> DashboardChangedEvent;
        public event EventHandler SiteChangedEvent;
        public event EventHandler SortingItemsChanged;
        /// <summary>
        /// Names of the rows currently selected in the grid, replaced wholesale by UpdateSelection
        /// and compared with the stored selection when deciding whether to save.
        /// </summary>
        private IList<string> _selectedDevices = new List<string>();

        public ObservableCollection<Event> ActiveEvents
        {
            get { return _activeEvents;  }
            set { _activeEvents = value; }
        }

        public ObservableCollection<Event> FilteredEvents
        {
            get { return _filteredEvents; }
            set { _filteredEvents = value; }
        }

        public ObservableCollection<DefectReport> ActiveDefects
        {
            get { return _activeDefects; }
            set { _activeDefects = value; }
        }

        /// <summary>
        /// The constructor only stores the services; no subscription is made until ViewLoaded.
        /// </summary>
        public MaintenanceDashboardViewModel(ServerRoot serverRoot, Root root, ITimeSpanService timeSpaneService, IEventAggregator eventAggregator, ISitesService siteService) : base(serverRoot, root, new ReferenceCounter("Dummy"))
        {
            _timeSpanService = timeSpaneService;
            _eventAggregator = eventAggregator;
            _siteService = siteService;
        }

        /// <summary>
        /// Rows are rebuilt and live events copied before the handlers are attached, so events
        /// added later arrive through LiveEvents_CollectionChanged; AddEvent skips duplicates, so
        /// an event seen both ways is kept once.
        /// </summary>
        public override void ViewLoaded()
        {
            base.ViewLoaded();
            Reset();
            SetEvents();
            RegisterEventHandlers();
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Maintenance Dashboard Launched", "iControl", IssueLevel.Information));
            LoadDashboardSettings();
        }

        /// <summary>
        /// Handlers are detached first, then the settings are saved only if
        /// AnyDashboardSettingEntries reports a change.
        /// </summary>
        public override void ViewUnloaded()
        {
            UnregisterEventHandlers();
            PersistDashboardSettings();
            base.ViewUnloaded();
        }

        protected override void RegisterEventHandlers()
        {
            _serverRoot.LiveEvents.CollectionChanged += LiveEvents_CollectionChanged;
            _root.TimeModeChanged += root_TimeModeChanged;
            _root.ReplayTimeChanged += root_ReplayTimeChanged;
            _root.ActiveSiteChanging += Instance_ActiveSiteChanging;
            _root.ActiveSiteChanged += Instance_ActiveSiteChanged;
            _serverRoot.MasterDataChanged += ServerRoot_MasterDataChanged;
            base.RegisterEventHandlers();
        }

        protected override void UnregisterEventHandlers()
        {
            _serverRoot.LiveEvents.CollectionChanged -= LiveEvents_CollectionChanged;
            _root.TimeModeChanged -= root_TimeModeChanged;
            _root.ReplayTimeChanged -= root_ReplayTimeChanged;
            _serverRoot.MasterDataChanged -= ServerRoot_MasterDataChanged;
            _root.ActiveSiteChanging -= Instance_ActiveSiteChanging;
            _root.ActiveSiteChanged -= Instance_ActiveSiteChanged;

            base.UnregisterEventHandlers();
        }

        private void LoadDashboardSettings()
        {
            _settings = _serverRoot.DashboardSettings;
            _settings.IsDirty = false; //ensure dashboard settings in memory doesnt get overwritten after being loaded
        }

        /// <summary>
        /// Copies each live event into ActiveEvents, then each active event into FilteredEvents
        /// without duplicates; nothing else in this class adds to FilteredEvents, so it reflects
        /// the events known at load.
        /// </summary>
        private void SetEvents()
        {
            foreach (Event ev in _serverRoot.LiveEvents)
                AddEvent(ev);
            foreach (Event ev in ActiveEvents)
            {
                if (!FilteredEvents.Contains(ev))
                {
                    FilteredEvents.Add(ev);
                }
            }
        }//SetEvents

        /// <summary>
        /// Raises SortingItemsChanged and a change for Entities so the grid can re-sort and rebind.
        /// </summary>
        private void ServerRoot_LiveParameterValuesChanged(object sender, EntitiesChangedEventArgs<ParameterValue> e)
        {
            OnSortingItemsChanged(this, new EventArgs());
            RaisePropertyChanged("Entities");
        }

        /// <summary>
        /// Saves under whatever _root.ActiveSite names at the moment the changing event fires.
        /// </summary>
        void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            PersistDashboardSettings();
        }

        /// <summary>
        /// Re-reads the settings for the newly active site, then raises SiteChangedEvent with null
        /// event args.
        /// </summary>
        void Instance_ActiveSiteChanged(object sender, EventArgs e)
        {
            LoadDashboardSettings();
            OnSiteChanged(this, null);
        }

        /// <summary>
        /// Nothing happens unless the change touches devices; Clear empties all rows and is
        /// announced with a null list, Update adds rows for new devices, and any other action is
        /// ignored.
        /// </summary>
        private void ServerRoot_MasterDataChanged(object sender, MasterDataChangedEventArgs e)
        {
            if (e.ChangedMasterData.Devices.Any())
            {
                if (e.Action == EntitiesChangedAction.Clear)
                {
                    ClearSourceEntities();
                    OnDashboardEntitiesChanged(new EntitiesChangedEventArgs<DashboardEntityViewModel>(null, EntitiesChangedAction.Clear, null));
                }
                else if (e.Action == EntitiesChangedAction.Update)
                {
                    UpdateDevices(e.ChangedMasterData.Devices);
                }
            }
        }

        /// <summary>
        /// Devices that already have a row, matched by Id, are skipped, and only enabled devices
        /// with a unit get a row. For devices 1, 2 and 3 where 2 already has a row and 3 is
        /// disabled, only device 1 is added. The Update event is raised even when the list of new
        /// rows is empty.
        /// </summary>
        private void UpdateDevices(IEnumerable<Device> devices)
        {
            List<DashboardEntityViewModel> newDashboardEntityViewModels = new List<DashboardEntityViewModel>();
            foreach (Device device in devices)
            {
                if (!_entityCollection.Any(d => device.Id == d.Device.Id))
                {
                    if(device.Unit !=null && IsActiveDevice(device))
                    {
                        DashboardEntityViewModel dashboardVM = new DashboardEntityViewModel {Id = device.Id};
                        SetDeviceData(dashboardVM, device);
                        _entityCollection.Add(dashboardVM);
                        newDashboardEntityViewModels.Add(dashboardVM);
                    }
                }
            }
                OnDashboardEntitiesChanged(new EntitiesChangedEventArgs<DashboardEntityViewModel>(null, EntitiesChangedAction.Update, newDashboardEntityViewModels));
        }

        /// <summary>
        /// Being enabled is the only test for an active device.
        /// </summary>
        private bool IsActiveDevice(Device device)
        {
            return device.IsEnabled;
        }

        /// <summary>
        /// Writes the current selection into the settings and saves them only when they changed and
        /// have content. An UnauthorizedAccessException is reported as an issue and shown in a
        /// message box; any other exception is not caught here.
        /// </summary>
        private void PersistDashboardSettings()
        {
            if (AnyDashboardSettingEntries())
            {
                try
                {
                    UpdateSelectedLoadersSetting();
                    _siteService.Save(_root.ActiveSite.Name, _settingsFileName, _serverRoot.DashboardSettings);
                }
                catch (UnauthorizedAccessException exception)
                {
                    _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                        new ReportIssueEventArgs(this, "Maintenance Dashboard Settings not persisted", "iControl", IssueLevel.Information,
                            exception));
                    MessageBox.Show("New Maintenance Dashboard Settings will not be persisted, You are not authorized to change Dashboard settings for site '" + _root.ActiveSite.Name + "'.",
                        "iControl Warning");
                }
            }
        }

      /// <summary>
      /// Replaces the stored maintenance selection with the current one; the production selection
      /// is left untouched.
      /// </summary>
      private void UpdateSelectedLoadersSetting()
      {
         _settings.MntnsSelectedDevices.Clear();
         foreach (string _loaderName in _selectedDevices)
         {
             _settings.MntnsSelectedDevices.Add(_loaderName);
         }
      }

      #region Event Publishers

      /// <summary>
      /// Copying the delegate to a local before the null check keeps the call from seeing a handler
      /// list emptied in between.
      /// </summary>
      public void OnSortingItemsChanged(object sender, EventArgs e)
      {
          EventHandler handler = SortingItemsChanged;
          if (handler != null) handler(sender, e);
      }

      private void OnDashboardEntitiesChanged(EntitiesChangedEventArgs<DashboardEntityViewModel> dashboardChangedEventArgs)
        {
            if (DashboardChangedEvent != null)
                DashboardChangedEvent(this, dashboardChangedEventArgs);
        }
      #endregion

        #region Event Listeners

      /// <summary>
      /// The full event history is searched, not just live events. An event counts when it has
      /// started and its end is strictly later than the replay time: at replay time 10, an event
      /// from 5 to 10 is pruned while one from 5 to 11 is added or kept.
      /// </summary>
      private void root_ReplayTimeChanged(object sender, EventArgs e)
      {
            //if in replay mode and the new time is within the range of the event, add it to the view model.
            if (_root.TimeMode == TimeMode.Past)
            {
                Func<Event, bool> predicate = ev => ev.UtcStart <= _root.UtcReplayTime && ev.UtcEnd > _root.UtcReplayTime;
                SetEvents(predicate);
                Prune(predicate);
            }
        }

      /// <summary>
      /// In past mode the list stays empty until the next replay time change fills it.
      /// </summary>
      private void root_TimeModeChanged(object sender, EventArgs e)
      {
            ActiveEvents.Clear();
            //if switching to live mode, add the live events(done when created)
            if (_root.TimeMode == TimeMode.Present)
            {

                foreach (Event ev in _serverRoot.LiveEvents)
                {
                    if (!ActiveEvents.Contains(ev))
                        ActiveEvents.Add(ev);
                }
            }
        }

      /// <summary>
      /// Additions and removals are mirrored into ActiveEvents whatever the time mode; Reset clears
      /// it, and Replace and Move are ignored.
      /// </summary>
      private void LiveEvents_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Event livingEvent in e.NewItems.Cast<Event>())
                {
                    AddEvent(livingEvent);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Event deadEvent in e.OldItems.Cast<Event>())
                {
                    RemoveEvent(deadEvent);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
                ActiveEvents.Clear();
        }

      public void OnSiteChanged(object sender, EventArgs e)
        {
            if (SiteChangedEvent != null) SiteChangedEvent(sender, e);
        }

      #endregion

        #region Event Handling
      /// <summary>
      /// Adds events which satisfy the given predicate to the view model.
      /// </summary>
      private void SetEvents(Func<Event, bool> predicate)
      {
            IEnumerable<Event> events = _serverRoot.Events.Where(predicate);
            foreach (Event newEvent in events)
            {
                AddEvent(newEvent);
            }
        }//SetEvents

      /// <summary>
      /// Add a single event to the ActiveEvents collection.
      /// </summary>
      private void AddEvent(Event ev)
      {
            if (!ActiveEvents.Contains(ev))
            {
                ActiveEvents.Add(ev);
            }
        }//AddEvent

      /// <summary>
      /// Removes events which do not satisfy the predicate.
      /// </summary>
      private void Prune(Func<Event, bool> predicate)
      {
          // ToList takes a snapshot first because RemoveEvent changes _activeEvents, and changing
          // an ObservableCollection while enumerating it throws InvalidOperationException.
          foreach (Event deadEvent in _activeEvents.Where(ev => !predicate(ev)).ToList())
          {
              RemoveEvent(deadEvent);
          }
      }//prune
      /// <summary>
      /// Removes an event from the ActiveEvents collection.
      /// </summary>
      private void RemoveEvent(Event ev)
      {
          if (ActiveEvents.Contains(ev))
          {
              ActiveEvents.Remove(ev);
          }
      }//RemoveEvent

      #endregion

        #region Dashboard Generation Methods
        /// <summary>
        /// Reloads the entire dashboard
        /// </summary>
        private void Reset()
        {
            // Clears every row, then rebuilds from all master devices, so UpdateDevices announces
            // the whole new set as one Update.
            ClearSourceEntities();

            IndexedObservableCollection<Device, long> devicesData = _serverRoot.MasterData.Devices;
            UpdateDevices(devicesData);
        }
        //Reset

        public void SetDeviceData(DashboardEntityViewModel dashboardVM, Device d)
        {
            dashboardVM.Device = d;
            // Device data is fetched once, when the row is created.
            dashboardVM.DeviceData = _serverRoot.GetDeviceData(d);
        }

        /// <summary>
        /// Has the side effect of setting IsDirty when the current and stored selections differ as
        /// sets. Ordering both first makes {B, A} match {A, B}, so reordering alone does not mark
        /// them dirty. The result is true only when dirty and there is at least one entry or one
        /// current selection, so clearing a selection to empty with no entries is not saved.
        /// </summary>
        private bool AnyDashboardSettingEntries()
        {
            if (!_selectedDevices.OrderBy(l => l).SequenceEqual(
                 _settings.MntnsSelectedDevices.OrderBy(l => l)))
            {
                _settings.IsDirty = true;
            }

            return ((_serverRoot.DashboardSettings.Entries.Count > 0
                || _selectedDevices.Count > 0) && _settings.IsDirty);
        }
        #endregion

        internal void SetHighlightedDevice(Device de)
        {
            _root.HighlightedObject = de;
        }

        internal void ActivateDevice(Device device, IInputElement inputElement)
        {
            // Runs the shared activate command on the device's unit, with the input element as its
            // target.
            ActivateCommand.Execute(device.Unit, inputElement);
        }

        public void UpdateSelection(IEnumerable<DashboardEntityViewModel> selected)
        {
          _selectedDevices.Clear();

          foreach (var item in selected)
          {
           _selectedDevices.Add(item.Name);
          }
        }

        /// <summary>
        /// Matches rows to the stored maintenance selection by device name, so a saved selection
        /// can be restored after rows are rebuilt; every row with a matching name is returned.
        /// </summary>
        public IEnumerable<DashboardEntityViewModel> GetSelectedLoadersCache()
        {
          List<DashboardEntityViewModel> selecteds = new List<DashboardEntityViewModel>();

          foreach (var item in _entityCollection)
            {
              if (_settings.MntnsSelectedDevices.Contains(item.Device.Name))
              {
               selecteds.Add(item);
              }
            }

          return selecteds;
        }
    }
}
