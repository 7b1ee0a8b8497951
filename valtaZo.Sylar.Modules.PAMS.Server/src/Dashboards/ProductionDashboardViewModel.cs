/*
 * Drives a production dashboard. It keeps the Loaders collection filled with enabled loader-type
 * devices from the server master data, and keeps a visible timeline range plus a home range taken
 * from the time span service. It also saves the selected loader names in the per-site dashboard
 * settings. ViewLoaded subscribes to the time-span, site and master-data events, loads devices and
 * settings, then moves the timeline home. ViewUnloaded clears the production data, unsubscribes
 * and saves settings. The view receives ResetEvent and SiteChangedEvent, raised after time-span
 * changes, refreshes and site switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using EventAggregator = Microsoft.Practices.Prism.Events.EventAggregator;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production;
using System.ComponentModel;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public class ProductionDashboardViewModel : NotificationObject
    {
        public event EventHandler ResetEvent;
        public event EventHandler SiteChangedEvent;

        private readonly ITimeSpanService _timeSpanService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISitesService _siteService;

        /// <summary>
        /// _timelineState is the range on screen, and _homeTimelineState is the default range that
        /// Home copies into it.
        /// </summary>
        private readonly TimelineState _timelineState = new TimelineState();
        private readonly TimelineState _homeTimelineState = new TimelineState();
        private DashboardSettings _settings;

        private DateTime _utcTimeAtMousePosition;
        private readonly IProductionDataFactory _productionDataFactory;
        private bool _isLoaderFocused;
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        /// <summary>
        /// Keyed by device Id through the selector passed to the collection.
        /// </summary>
        private IndexedObservableCollection<Device, long> _loaders = new IndexedObservableCollection<Device, long>(d => d.Id);
        /// <summary>
        /// Names of the loaders picked in the view, set by UpdateSelection and compared with the
        /// saved settings on unload.
        /// </summary>
        private IList<string> _selectedLoaders = new List<string>();
        private static string _settingsFileName = "DashboardSettingsController";

        public ProductionDashboardViewModel(ServerRoot serverRoot, Root root, ITimeSpanService timeSpanService,
            IEventAggregator eventAggregator, ISitesService siteService, IProductionDataFactory productionDataFactory)
        {
            _serverRoot = serverRoot;
            _root = root;
            _timeSpanService = timeSpanService;
            _eventAggregator = eventAggregator;
            _siteService = siteService;
            _productionDataFactory = productionDataFactory;

            RefreshCommand = new DelegateCommand(ExecuteRefresh);
        }

        /// <summary>
        /// Devices and settings load before the home range is computed, and Home runs only after
        /// that, so the visible range starts from the current time span. If
        /// TryUpdateHomeTimelineState returns false, Home copies whatever the home state already
        /// holds.
        /// </summary>
        public void ViewLoaded()
        {
            RegisterEventHandlers();
            UpdateDevices(_serverRoot.MasterData.Devices);
            LoadDashboardSettings();
            TryUpdateHomeTimelineState();
            Home();
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this,
                "Production Dashboard Launched", "iControl", IssueLevel.Information, string.Empty));
        }

        /// <summary>
        /// IsDirty is cleared so that only changes made after loading count as unsaved.
        /// </summary>
        private void LoadDashboardSettings()
        {
            _settings = _serverRoot.DashboardSettings;
            if (_settings != null) { _settings.IsDirty = false; }
        }

        /// <summary>
        /// Settings are saved after the handlers are removed, using the _settings loaded most
        /// recently.
        /// </summary>
        public void ViewUnloaded()
        {
            _productionDataFactory.ClearData();
            UnregisterEventHandlers();
            PersistDashboardSettings();
        }

        public void OnReset(object sender, EventArgs e)
        {
            var handler = ResetEvent;
            if (handler != null)
                handler(sender, e);
        }

        public void OnSiteChanged(object sender, EventArgs e)
        {
            SiteChangedEvent?.Invoke(sender, e);
        }

        private void RegisterEventHandlers()
        {
            _timeSpanService.Changed += TimeSpanService_Changed;
            _root.ActiveSiteChanging += Instance_ActiveSiteChanging;
            _root.ActiveSiteChanged += Instance_ActiveSiteChanged;
            _serverRoot.MasterDataChanged += ServerRoot_MasterDataChanged;
        }

        private void UnregisterEventHandlers()
        {
            _timeSpanService.Changed -= TimeSpanService_Changed;
            _root.ActiveSiteChanging -= Instance_ActiveSiteChanging;
            _root.ActiveSiteChanged -= Instance_ActiveSiteChanged;
            _serverRoot.MasterDataChanged -= ServerRoot_MasterDataChanged;
        }

        /// <summary>
        /// The home range is always recomputed. The visible range jumps home only when its start or
        /// its end now lies outside the service's time span. Listeners are reset either way.
        /// </summary>
        private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            TryUpdateHomeTimelineState();
            if (!_timeSpanService.IsInTimeSpan(_timelineState.UtcStartTime) || !_timeSpanService.IsInTimeSpan(_timelineState.UtcEndTime))
            {
                Home();
            }
            OnReset(this, new EventArgs());
        }

        /// <summary>
        /// The handler is detached for the old site. For a new site it is detached again before it
        /// is attached, so one handler stays subscribed even if it was still attached.
        /// </summary>
        private void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            if (e.OldSite != null)
            {
                _serverRoot.MasterDataChanged -= ServerRoot_MasterDataChanged;
            }
            if (e.NewSite != null)
            {
                _serverRoot.MasterDataChanged -= ServerRoot_MasterDataChanged;
                _serverRoot.MasterDataChanged += ServerRoot_MasterDataChanged;
            }
        }

        /// <summary>
        /// After a site switch, disabled loaders are pruned and that site's settings are reloaded
        /// before listeners are told, with null event args.
        /// </summary>
        private void Instance_ActiveSiteChanged(object sender, EventArgs e)
        {
            RefreshActiveDevices();
            LoadDashboardSettings();
            OnSiteChanged(this, null);
        }

        /// <summary>
        /// An event with no devices changes nothing. Update adds or copies the matching loaders,
        /// Remove drops each listed device, and Clear empties Loaders.
        /// </summary>
        private void ServerRoot_MasterDataChanged(object sender, MasterDataChangedEventArgs e)
        {
            if (!e.ChangedMasterData.Devices.Any())
            {
                return;
            }
            if (e.Action == EntitiesChangedAction.Update)
            {
                UpdateDevices(e.ChangedMasterData.Devices);
            }
            if (e.Action == EntitiesChangedAction.Remove)
            {
                foreach (var device in e.ChangedMasterData.Devices)
                {
                    Loaders.Remove(device);
                }
            }
            if (e.Action == EntitiesChangedAction.Clear)
            {
                Loaders.Clear();
            }
        }

        /// <summary>
        /// Devices with a null DeviceType are skipped so that AddLoader can read DeviceType.Type.
        /// </summary>
        private void UpdateDevices(IEnumerable<Device> devices)
        {
            foreach (var loader in devices)
            {
                if (loader.DeviceType != null) { AddLoader(loader); }
            }
        }

        private void ExecuteRefresh()
        {
            _eventAggregator.GetEvent<RefreshChartsEvent>().Publish(new EventArgs());
            OnReset(this, null);
        }

        private void AddLoader(Device loader)
        {
            // Only devices whose type is in PamsServerConstants.LoaderDeviceTypes and which are
            // enabled are copied into Loaders.
            if (PamsServerConstants.LoaderDeviceTypes.Contains((PAMSDeviceType)loader.DeviceType.Type) && IsActiveDevice(loader))
            {
                Loaders.CopyOrAddEntity(loader);
            }
        }

        bool IsActiveDevice(Device device)
        {
            return device != null && device.IsEnabled;
        }

        /// <summary>
        /// The list is copied with ToList before removal so that Loaders is not changed while Where
        /// is enumerating it. This only removes loaders and never adds one.
        /// </summary>
        private void RefreshActiveDevices()
        {
            var inactiveLoaders = Loaders.Where(l => !IsActiveDevice(l)).ToList();
            foreach (var loader in inactiveLoaders)
            {
                Loaders.Remove(loader);
            }
        }

        private void ResetDevices()
        {
            Loaders.Clear();
            UpdateDevices(_serverRoot.MasterData.Devices);
        }

        /// <summary>
        /// Returns false only when the service has no start time and the clock reads less than one
        /// day after DateTime.MinValue, where utcNow.AddDays(-1) would throw
        /// ArgumentOutOfRangeException. Otherwise, with no start time and now at 10:00, home runs
        /// from 10:00 the previous day to the service's end time, or to now if there is none.
        /// </summary>
        private bool TryUpdateHomeTimelineState()
        {
            var utcStart = _timeSpanService.TryGetUtcStartTime();
            var utcNow = Root.UtcNow;

            if (utcStart == null && utcNow < DateTime.MinValue.AddDays(1))
            {
                return false;
            }

            _homeTimelineState.UtcStartTime = utcStart ?? utcNow.AddDays(-1);

            _homeTimelineState.UtcEndTime = _timeSpanService.TryGetUtcEndTime() ?? utcNow;
            return true;
        }

        /// <summary>
        /// Both branches copy the same values. Only which bound is written first differs. When the
        /// home range ends before the current start, start moves first, otherwise end moves first.
        /// In each case the start stays no later than the end between the two writes, provided both
        /// ranges are ordered.
        /// </summary>
        private void Home()
        {
            if (_homeTimelineState.UtcEndTime < _timelineState.UtcStartTime)
            {
                _timelineState.UtcStartTime = _homeTimelineState.UtcStartTime;
                _timelineState.UtcEndTime = _homeTimelineState.UtcEndTime;
            }
            else
            {
                _timelineState.UtcEndTime = _homeTimelineState.UtcEndTime;
                _timelineState.UtcStartTime = _homeTimelineState.UtcStartTime;
            }
        }

        public void HighlightObject(object obj)
        {
            _root.HighlightedObject = obj;
        }

        public DelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// Runs the shared ActivateCommand on the device's Unit, with the given input element as
        /// the command target.
        /// </summary>
        internal void ActivateDevice(Device device, IInputElement inputElement)
        {
            ActivateCommand.Execute(device.Unit, inputElement);
        }

        /// <summary>
        /// Saves only when AnyDashboardSettingChangedEntries reports a change. An
        /// UnauthorizedAccessException is logged as a warning and shown to the user, while any
        /// other exception propagates to the caller.
        /// </summary>
        private void PersistDashboardSettings()
        {
            if (AnyDashboardSettingChangedEntries())
            {
                try
                {
                    UpdateSelectedLoadersSetting();
                    _siteService.Save(_root.ActiveSite.Name, _settingsFileName, _serverRoot.DashboardSettings);
                }
                catch (UnauthorizedAccessException e)
                {
                    _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this,
                        "Production Dashboard Settings not persisted", "iControl", IssueLevel.Warning, e.ToString()));
                    MessageBox.Show($"New Production Dashboard Settings will not be persisted, " +
                                                 $"You are not authorized to change Dashboard settings for site '{_root.ActiveSite.Name}'.",
                        "iControl Warning");
                }
            }
        }

        public TimelineState TimelineState
        {
            get { return _timelineState; }
        }

        public TimelineState HomeTimelineState
        {
            get { return _homeTimelineState; }
        }

        public DateTime UtcTimeAtMousePosition
        {
            get { return _utcTimeAtMousePosition; }
            set
            {
                // A change is raised only when the value differs, which avoids notifications for
                // repeated mouse positions.
                if (value != _utcTimeAtMousePosition)
                {
                    _utcTimeAtMousePosition = value;
                    RaisePropertyChanged("UtcTimeAtMousePosition");
                }
            }
        }

        private void UpdateSelectedLoadersSetting()
        {
            // The saved list is replaced outright with the current selection.
            _settings.ProdSelectedDevices.Clear();
            foreach (var device in _selectedLoaders)
            {
                _settings.ProdSelectedDevices.Add(device);
            }
        }

        /// <summary>
        /// Returns false when no settings are loaded. The selection is compared with the saved list
        /// while ignoring order, so [B, A] against [A, B] marks nothing dirty. A save is reported
        /// only when the settings are dirty and there are settings entries or at least one selected
        /// loader. With the selection emptied, no entries and a saved [A], IsDirty becomes true but
        /// the result is false.
        /// </summary>
        private bool AnyDashboardSettingChangedEntries()
        {
            if (_settings == null)
            {
                return false;
            }
            if (!_selectedLoaders.OrderBy(l => l).SequenceEqual(_settings.ProdSelectedDevices.OrderBy(l => l)))
            {
                _settings.IsDirty = true;
            }
            return (_serverRoot.DashboardSettings.Entries.Count > 0 || _selectedLoaders.Count > 0) && _settings.IsDirty;
        }

        public IndexedObservableCollection<Device, long> Loaders
        {
            get { return _loaders; }
        }

        public void UpdateSelection(IEnumerable<Device> selected)
        {
            _selectedLoaders.Clear();
            foreach (var loader in selected)
            {
                _selectedLoaders.Add(loader.Name);
            }
        }

        /// <summary>
        /// Evaluated lazily at each enumeration. It matches loader names against the saved
        /// settings, not against _selectedLoaders.
        /// </summary>
        public IEnumerable<Device> GetSelectedLoadersCache()
        {
            return Loaders.Where(l => _settings != null && _settings.ProdSelectedDevices.Contains(l.Name));
        }

        public bool IsLoaderFocused
        {
            get { return _isLoaderFocused; }
            // Unlike UtcTimeAtMousePosition, this raises a change on every set, even when the
            // value is the same.
            set
            {
                _isLoaderFocused = value;
                RaisePropertyChanged("IsLoaderFocused");
            }
        }

        /// <summary>
        /// A null value is ignored. Otherwise the interval is stored in the application settings,
        /// and listeners are told to recompute.
        /// </summary>
        internal void TimeResolutionChanged(int? val)
        {
            if (val == null)
                return;

            Settings.Default.ProductionDashboardTimeInterval = val.Value;
            _eventAggregator.GetEvent<TimeResolutionChangedEvent>().Publish(
                new PropertyChangedEventArgs("Time Resolution"));
        }
    }
}
