/*
 * Shows the server's event list in a grid, with filtering and grouping, lets the user acknowledge
 * selected events or export them to CSV, and moves the shared replay time when the user picks a
 * date or shift. The view must call ViewLoaded and ViewUnloaded in pairs: together they subscribe
 * and unsubscribe from time-span and event-entity changes and increment and decrement the server's
 * event reference counter. The filter reads the two Show flags. Changes to those flags, to server
 * events or to the grid binding refresh the collection view. The Date and Shift setters write the
 * selected date and shift to the time-span service and switch the root into past mode with a
 * replay time at the end of the chosen span.
 */
using Microsoft.Practices.Prism.Commands;
using valtaZo.PAMS.DataAccess;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using Xceed.Wpf.DataGrid;
using Microsoft.Win32;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using Shift = valtaZo.Sylar.Infrastructure.Shift;

    internal class EventHistoryEditorViewModel : AuthenticationViewModelBase
    {
        private readonly IDataService _pamsDataService;
        private readonly ITimeSpanService _timeSpanService;
        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// Grid view over the server's event collection; it is created once in the constructor and
        /// only refreshed, regrouped or resorted afterwards.
        /// </summary>
        private readonly DataGridCollectionView _events;
        /// <summary>
        /// Owner window for error dialogs, set in ViewLoaded.
        /// </summary>
        private Window _window;
        private bool _showFinishedEvents;
        private bool _showAcknowledgedEvents;

        public EventHistoryEditorViewModel(IDataService pamsDataService, ITimeSpanService timeSpanService,
            ServerRoot serverRoot) : base(pamsDataService, serverRoot, AccessCode.EventHistoryEditor)
        {
            _pamsDataService = pamsDataService;
            _timeSpanService = timeSpanService;
            _serverRoot = serverRoot;

            // Extra item properties are added before the filter is set, so the grid can bind and
            // group by nested values such as Device.Name as flat names.
            _events = new DataGridCollectionView(_serverRoot.Events);
            UpdateItemProperties();

            AcknowledgeCommand = new DelegateCommand(ExecuteAcknowledge, CanExecuteEnable);
            ExportToCsvCommand = new DelegateCommand(ExecuteExportToCsv, CanExecuteExportToCsv);
            SetGroupByPropertyNameCommand = new DelegateCommand<string>(ExecuteSetGroupByPropertyName);

            // Hides events that are no longer active unless finished events are shown, and hides
            // events with an acknowledgement date unless acknowledged events are shown; both flags
            // start false, so initially only active, unacknowledged events appear.
            _events.Filter = target =>
            {
                var events = target as Event;

                if (!ShowFinishedEvents && !events.IsActive)
                    return false;

                if (!_showAcknowledgedEvents)
                    if (events.UtcAcknowledgedDate.HasValue)
                        return false;

                return true;
            };
        }

        private void UpdateItemProperties()
        {
            _events.ItemProperties.Add(new DataGridItemProperty("DeviceName", "Device.Name", typeof(string)));
            _events.ItemProperties.Add(new DataGridItemProperty("Description", "EventCodeInfo.Name", typeof(string)));
            _events.ItemProperties.Add(new DataGridItemProperty("DeviceDescription", "Device.Description", typeof(string)));
        }

        private void RegisterEventHandlers()
        {
            _timeSpanService.Changed += _timeSpanService_Changed;
            _serverRoot.EventEntitiesChanged += Instance_EventEntitiesChanged;
        }

        private void UnregisterEventHandlers()
        {
            _timeSpanService.Changed -= _timeSpanService_Changed;
            _serverRoot.EventEntitiesChanged -= Instance_EventEntitiesChanged;
        }

        /// <summary>
        /// When not already in past mode, the current date and shift are first copied into the
        /// time-span service, so the replay keeps today's span; then the replay time is set.
        /// </summary>
        private void SetTime(DateTime utcTime)
        {
            if (Root.Instance.TimeMode != TimeMode.Past)
            {
                _timeSpanService.SelectedUtcDate = _timeSpanService.GetCurrentUtcDate();
                _timeSpanService.SelectedShift = _timeSpanService.TryGetCurrentShift();
                Root.Instance.TimeMode = TimeMode.Past;
            }

            Root.Instance.UtcReplayTime = utcTime;
        }

        private void ShowErrorDialog(string message)
        {
            MessageBox.Show(_window,
                message, "iControl error",
                MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #region Commands
        private void ExecuteAcknowledge()
        {
            // Only selected events without an acknowledgement date are taken, matching
            // CanExecuteEnable, so events already acknowledged are never sent again.
            var selectedList = _serverRoot.Events.Where(l => l.IsSelected).Where(l => !l.UtcAcknowledgedDate.HasValue).ToList();
            if (selectedList.Any())
            {
                try
                {
                    // One timestamp is captured and used both for the data sent to the server and
                    // for the local events, so both hold the same acknowledgement time.
                    DateTime utcNow = DateTime.UtcNow;

                    if (MessageBox.Show("Are you sure you want to acknowledge the selected events?",
                            PamsServerConstants.DataEditorWindowHeader,
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Each DTO is built from a new Event carrying only the Id and the
                        // acknowledgement date, not from the full local entity.
                        var eventsArray = selectedList.Select(l => new Event { Id = l.Id, UtcAcknowledgedDate = utcNow }).Select(l => Data.EventTranslator.ToDTO(l)).ToArray();
                        _pamsDataService.CommitEntities(_serverRoot.SessionToken, eventsArray);

                        // Local events are updated only after CommitEntities returns; if it
                        // throws, the catch shows the message and the events stay unacknowledged.
                        foreach (var e in selectedList)
                            e.UtcAcknowledgedDate = utcNow;
                    }
                }
                catch (Exception ex)
                {
                    ShowErrorDialog(ex.Message);
                }

                // Runs whether the user confirmed, declined or hit an error, so the button state
                // follows the current selection.
                AcknowledgeCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanExecuteEnable()
        {
            return _serverRoot.Events.Where(l => l.IsSelected).Where(l => !l.UtcAcknowledgedDate.HasValue).Any();
        }

        private void ExecuteExportToCsv()
        {
            var saveFileDialog = new SaveFileDialog
            {
                DefaultExt = ".csv",
                Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
            };

            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                var fileName = saveFileDialog.FileName;
                try
                {
                    // Exports only the selected events, taken from the full server collection, not
                    // only those that pass the grid filter.
                    var exportList = _serverRoot.Events.Where(l => l.IsSelected);
                    CsvExport.WriteFile(fileName, exportList);
                }
                catch (Exception ex)
                {
                    ShowErrorDialog("Failed to save file: " + ex.Message);
                }
            }
        }

        private bool CanExecuteExportToCsv()
        {
            return _serverRoot.Events.Where(l => l.IsSelected).Any();
        }

        private void ExecuteSetGroupByPropertyName(string propertyName)
        {
            GroupByPropertyName = propertyName;
        }
        #endregion

        #region Event handlers
        protected void OnGroupByPropertyNameChanged()
        {
        }

        protected void OnFilterPropertyChanged()
        {
            _events.Refresh();
        }
        #endregion

        #region IAccessCode Members
        /// <summary>
        /// Must be matched by ViewUnloaded with the same instance, or the handlers stay subscribed
        /// and the reference count stays raised.
        /// </summary>
        public void ViewLoaded(Window window)
        {
            _window = window;

            RegisterEventHandlers();
            _serverRoot.EventsReferenceCounter.Increment(this);
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
            _serverRoot.EventsReferenceCounter.Decrement(this);
        }

        private void Instance_EventEntitiesChanged(object sender, EntitiesChangedEventArgs<Event> e)
        {
            _events.Refresh();
        }

        private void _timeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            // An empty property name tells WPF bindings that every property changed, so Date,
            // Shift, Shifts and TimeSpanMode are read again after the service changes.
            RaisePropertyChanged(string.Empty);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Refreshes on every read, so each new binding gets the filter applied to the current
        /// event list.
        /// </summary>
        public DataGridCollectionView Events
        {
            get
            {
                _events.Refresh();
                return _events;
            }
        }

        public string GroupByPropertyName
        {
            get
            {
                // The grouped property is read from the first group description, so the view
                // itself holds this state and no separate field is kept.
                var groupByPropertyName = _events.GroupDescriptions.FirstOrDefault() as DataGridGroupDescription;
                if (groupByPropertyName != null)
                    return groupByPropertyName.PropertyName;

                return string.Empty;
            }
            set
            {
                if (value != GroupByPropertyName)
                {
                    // Grouping and sorting are cleared together, and a new group gets an ascending
                    // sort on the same property so the groups appear in order; an empty or null
                    // value leaves the grid ungrouped and unsorted.
                    _events.GroupDescriptions.Clear();
                    _events.SortDescriptions.Clear();

                    if (!string.IsNullOrEmpty(value))
                    {
                        _events.GroupDescriptions.Add(new DataGridGroupDescription(value));
                        _events.SortDescriptions.Add(new SortDescription(value, ListSortDirection.Ascending));
                    }

                    OnGroupByPropertyNameChanged();
                    RaisePropertyChanged("GroupByPropertyName");
                }
            }
        }

        public bool ShowFinishedEvents
        {
            get
            {
                return _showFinishedEvents;
            }
            set
            {
                if (value != _showFinishedEvents)
                {
                    _showFinishedEvents = value;
                    RaisePropertyChanged("ShowFinishedEvents");
                    OnFilterPropertyChanged();
                }
            }
        }

        public bool ShowAcknowledgedEvents
        {
            get
            {
                return _showAcknowledgedEvents;
            }
            set
            {
                if (value != _showAcknowledgedEvents)
                {
                    _showAcknowledgedEvents = value;
                    RaisePropertyChanged("ShowAcknowledgedEvents");
                    OnFilterPropertyChanged();
                }
            }
        }
        #endregion

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand AcknowledgeCommand { get; private set; }
        public DelegateCommand ExportToCsvCommand { get; private set; }
        public DelegateCommand<string> SetGroupByPropertyNameCommand { get; private set; }

        public DateTime Date
        {
            get
            {
                // Shows the service's current UTC date in the active site's time zone.
                return TimeZoneInfo.ConvertTimeFromUtc(_timeSpanService.GetCurrentUtcDate(), Root.Instance.ActiveSite.TimeZone);
            }
            set
            {
                // The local date chosen in the UI is turned back into UTC with the same site time
                // zone.
                var utcSelectedDate = TimeZoneInfo.ConvertTimeToUtc(value, Root.Instance.ActiveSite.TimeZone);
                Shift selectedShift = null;

                if (_timeSpanService.Mode == TimeSpanMode.Shift)
                    selectedShift = _timeSpanService.TryGetCurrentShift();

                DateTime utcStartTime;
                DateTime utcEndTime;

                // Example with a shift starting at 06:00 that lasts 8 hours: start is date plus
                // 06:00 and end is date plus 13:59:59.9999999, one tick before the shift ends.
                if (selectedShift != null)
                {
                    var startTimeOfDay = selectedShift.StartTimeOfDay;

                    utcStartTime = utcSelectedDate.Add(startTimeOfDay);

                    var duration = selectedShift.Duration;

                    utcEndTime = utcStartTime.Add(duration).Add(TimeSpan.FromTicks(-1));
                }
                else
                {
                    // With no shift, the span is the whole day: from the selected date through one
                    // tick before the next day starts.
                    var startTimeOfDay = TimeSpan.Zero;

                    utcStartTime = utcSelectedDate.Add(startTimeOfDay);

                    utcEndTime = utcStartTime.AddDays(1).AddTicks(-1);
                }

                _timeSpanService.SelectedUtcDate = utcSelectedDate;
                _timeSpanService.SelectedShift = selectedShift;

                // The replay time is set to the end of the span, so the display shows the state at
                // the close of the chosen shift or day.
                Root.Instance.TimeMode = TimeMode.Past;
                Root.Instance.UtcReplayTime = utcEndTime;
            }
        }

        public TimeSpanMode TimeSpanMode
        {
            get
            {
                return _timeSpanService.Mode;
            }
        }

        public ICollection<Shift> Shifts
        {
            get
            {
                return _timeSpanService.Shifts;
            }
        }

        public Shift Shift
        {
            get
            {
                return _timeSpanService.TryGetCurrentShift();
            }
            set
            {
                if (value != _timeSpanService.TryGetCurrentShift())
                {
                    // A shift is accepted only if it is one of the service's shifts, or if it is
                    // null and no shifts exist; any other value is ignored.
                    if (Shifts.Contains(value) || (value == null && !Shifts.Any()))
                    {
                        _timeSpanService.SelectedShift = value;

                        // Past mode is set before SetTime, so SetTime skips its snapshot and only
                        // sets the replay time to one tick before the span's end time.
                        Root.Instance.TimeMode = TimeMode.Past;
                        SetTime(_timeSpanService.GetUtcEndTime().AddTicks(-1));
                    }
                }
            }
        }
    }
}
