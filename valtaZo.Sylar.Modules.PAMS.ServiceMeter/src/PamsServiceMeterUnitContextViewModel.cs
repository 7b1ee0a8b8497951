/*
 * View model behind the service meter views for one device. After a device is set,
 * LastServiceMeterReading holds that device's live parameter value, in seconds. In past time mode,
 * CurrentServiceMeterReading holds the history reading at or before the replay time. ViewLoaded
 * and ViewUnloaded must be called in pairs: they attach and detach the root and server event
 * handlers, and they add or remove this instance on one of two server reference counters, chosen
 * by the time mode. SetServiceMeterCommand asks the user for hours, sends them to the device's IP
 * address, and then updates the local reading.
 */
namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter {
    using System;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Windows;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.PAMS.Server;
    using valtaZo.Sylar.Modules.PAMS.ServiceMeter.Views;

    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;

    using Convert = System.Convert;
    using ParameterValue = valtaZo.Sylar.Modules.PAMS.Server.ParameterValue;
    using ServiceMeterReading = valtaZo.Sylar.Modules.PAMS.Server.ServiceMeterReading;

    internal class PamsServiceMeterUnitContextViewModel : DeviceContextViewModel {
        #region Fields

        /// <summary>
        /// Parameter values are in seconds and the dialog works in hours, so 9000 seconds shows as
        /// 2.5 hours.
        /// </summary>
        private const Int32 SecondsPerHour = 3600;
        private readonly IEventAggregator _eventAggregator;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;
        private ParameterValue _lastServiceMeterReading;
        private ServiceMeterReading _currentServiceMeterReading;

        #endregion

        #region  Constructors and Destructors

        /// <summary>
        /// The base type also receives serverRoot. The command's CanExecute comes from application
        /// settings.
        /// </summary>
        public PamsServiceMeterUnitContextViewModel(IEventAggregator eventAggregator, Root root, ServerRoot serverRoot)
            : base(serverRoot) {
            _eventAggregator = eventAggregator;
            _root = root;
            _serverRoot = serverRoot;

            SetServiceMeterCommand = new DelegateCommand(
                ExecuteSetServiceMeter, CanExecuteSetServiceMeter
            );
        }

        #endregion

        #region Properties

        public DelegateCommand SetServiceMeterCommand { get; private set; }

        public ParameterValue LastServiceMeterReading {
            get { return _lastServiceMeterReading; }
            set {
                if (value != _lastServiceMeterReading) {
                    _lastServiceMeterReading = value;
                    RaisePropertyChanged(nameof(LastServiceMeterReading));
                }
            }
        }

        public ServiceMeterReading CurrentServiceMeterReading {
            get { return _currentServiceMeterReading; }
            set {
                if (value != _currentServiceMeterReading) {
                    _currentServiceMeterReading = value;
                    RaisePropertyChanged(nameof(CurrentServiceMeterReading));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handlers are attached before the counter is incremented. The counter is picked from the
        /// time mode at load time: live parameters in present mode, service meter history
        /// otherwise.
        /// </summary>
        public void ViewLoaded(ObservableObject<Object> context) {
            base.ViewLoaded(context);

            RegisterEventHandlers();
            if (_root.TimeMode == TimeMode.Present) {
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
            }
            else {
                // While the view stays loaded, Instance_TimeModeChanged moves this instance
                // between the two counters, so it is registered on only one of them at a time.
                _serverRoot.ServiceMeterHistoryReferenceCounter.Increment(this);
            }
        }

        public void ViewUnloaded() {
            base.ViewUnloaded();

            // Detaches the handlers first, so a late time mode change cannot move this instance
            // back onto a counter after the decrement.
            UnregisterEventHandlers();
            if (_root.TimeMode == TimeMode.Present) {
                _serverRoot.LiveParametersReferenceCounter.Decrement(this);
            }
            else {
                _serverRoot.ServiceMeterHistoryReferenceCounter.Decrement(this);
            }
        }

        protected override void OnDeviceChanged() {
            base.OnDeviceChanged();
            // With a null device, the previous LastServiceMeterReading is kept rather than
            // cleared.
            if (Device != null) {
                // Gets the device's entry for this parameter, or creates one, so the command and
                // the view always have an object to read from and write to.
                LastServiceMeterReading = _serverRoot.GetLiveParameterOrAddNew(Device, 33554688u);
            }
        }

        private void RegisterEventHandlers() {
            _root.TimeModeChanged += Instance_TimeModeChanged;
            _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
            _serverRoot.ServiceMeterHistoryChanged += ServerRoot_ServiceMeterHistoryChanged;
        }

        private void UnregisterEventHandlers() {
            _root.TimeModeChanged -= Instance_TimeModeChanged;
            _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            _serverRoot.ServiceMeterHistoryChanged -= ServerRoot_ServiceMeterHistoryChanged;
        }

        /// <summary>
        /// Swaps this instance from one counter to the other. Entering past mode does not refresh
        /// CurrentServiceMeterReading here; that waits for a replay time change or a history
        /// change.
        /// </summary>
        private void Instance_TimeModeChanged(Object sender, EventArgs e) {
            if (_root.TimeMode == TimeMode.Present) {
                _serverRoot.ServiceMeterHistoryReferenceCounter.Decrement(this);
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
            }
            else {
                _serverRoot.LiveParametersReferenceCounter.Decrement(this);
                _serverRoot.ServiceMeterHistoryReferenceCounter.Increment(this);
            }
        }

        /// <summary>
        /// In present mode, replay time changes are ignored because the live value is shown
        /// instead.
        /// </summary>
        private void Instance_ReplayTimeChanged(Object sender, EventArgs e) {
            if (_root.TimeMode == TimeMode.Past) {
                UpdateCurrentServiceMeterReading();
            }
        }

        private void ServerRoot_ServiceMeterHistoryChanged(Object sender, EntitiesChangedEventArgs<ServiceMeterReading> obj) {
            if (_root.TimeMode == TimeMode.Past) {
                UpdateCurrentServiceMeterReading();
            }
        }

        /// <summary>
        /// Finds the last reading at or before the replay time. With readings at 10:00 and 12:00
        /// and a replay time of 11:00, it picks the 10:00 reading. When Data is null, the property
        /// is set to null.
        /// </summary>
        private void UpdateCurrentServiceMeterReading() {
            ServiceMeterReading serviceMeterReading = null;
            if (Data != null) {
                Data.ServiceMeterReadings.TryGetLastLessThanOrEqual(
                    _root.UtcReplayTime, out _, out serviceMeterReading
                );
            }

            CurrentServiceMeterReading = serviceMeterReading;
        }

        /// <summary>
        /// Checks the IP address before opening the dialog; an unparsable address shows a message
        /// and stops there.
        /// </summary>
        private void ExecuteSetServiceMeter() {
            if (!IPAddress.TryParse(Device.IPAddress, out IPAddress ipAddress)) {
                MessageBox.Show(
                    $"{Device.Name} has an invalid IP address ('{Device.IPAddress}') set in the PAMS database. Use PAMS Master Data Editor to set a valid IP address",
                    "iControl Error"
                );
                return;
            }

            // Any exception from the dialog, the conversion or the device call is published as a
            // ReportIssueEvent and also shown to the user.
            try {
                SetServiceMeterDialog dialog = new SetServiceMeterDialog();
                dialog.Owner = Application.Current.MainWindow;
                // Pre-fills the dialog with the current value in hours, for example 36000 seconds
                // becomes 10 hours.
                dialog.MeterHours = Convert.ToDouble(LastServiceMeterReading.Value) / SecondsPerHour;
                if (dialog.ShowDialog().GetValueOrDefault()) {
                    Double hours = dialog.MeterHours;
                    ServiceMeterService.SetValue(ipAddress, Properties.Settings.Default.DefaultPort, hours);
                    // The local value is written back in seconds only after SetValue returns
                    // without throwing, so 10 hours is stored as 36000.
                    LastServiceMeterReading.Value = hours * SecondsPerHour;
                    LastServiceMeterReading.UtcReadingTime = DateTime.UtcNow;
                }
            }
            catch (Exception exception) {
                String message = $"Failed to set service meter hours: {exception.Message}";
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(
                    this, message, Device.Name, IssueLevel.Error, exception.ToString()
                ));
                MessageBox.Show(message, "iControl Error");
            }
        }

        /// <summary>
        /// The command reads the setting each time CanExecute is queried; nothing in this class
        /// raises CanExecuteChanged.
        /// </summary>
        private Boolean CanExecuteSetServiceMeter() {
            return PAMS.ServiceMeter.Properties.Settings.Default.IsSetServiceMeterCommandEnabled;
        }

        #endregion
    }
}
