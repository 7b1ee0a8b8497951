using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using AccessCode = valtaZo.PAMS.DataAccess.AccessCode;
using DefectReportDto = valtaZo.PAMS.DataAccess.DefectReport;
using Event = valtaZo.Sylar.Modules.PAMS.Server.Event;
using IDataService = valtaZo.PAMS.DataAccess.IDataService;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    using Sync = valtaZo.PAMS.DataAccess.Sync;
    using Server;
    using Infrastructure;
    using Common;
    using Properties;
    using Xceed.Wpf.DataGrid;
    using Shift = valtaZo.Sylar.Infrastructure.Shift;

    internal class DefectReportEditorViewModel : AuthenticationViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDataService _pamsDataService;
        private readonly ITimeSpanService _timeSpanService;
        private readonly ServerRoot _serverRoot;
        private Window _window;
        private bool _showAllDefects;

        public DefectReportEditorViewModel(IEventAggregator eventAggregator, IDataService pamsDataService, ITimeSpanService timeSpanService, ServerRoot serverRoot)
            : base(pamsDataService, serverRoot, AccessCode.P_1001)
        {
            _eventAggregator = eventAggregator;
            _pamsDataService = pamsDataService;
            _timeSpanService = timeSpanService;
            _serverRoot = serverRoot;

            DefectReports = new DataGridCollectionView(_serverRoot.DefectReports);
            DefectReports.ItemProperties.Add(new DataGridItemProperty("DeviceName", "Device.Name", typeof(string)));
            DefectReports.ItemProperties.Add(new DataGridItemProperty("OperatorName", "ReportedBy.Name", typeof(string)));
            DefectReports.ItemProperties.Add(new DataGridItemProperty("DefectName", "Defect.Name", typeof(string)));
            DefectReports.ItemProperties.Add(new DataGridItemProperty("DefectSeverity", "Defect.Severity", typeof(byte)));
            DefectReports.ItemProperties.Add(new DataGridItemProperty("ReportedByName", "ReportedBy.Name", typeof(string)));

            SetGroupByPropertyNameCommand = new DelegateCommand<string>(ExecuteSetGroupByPropertyName);
            ToggleGroupByPropertyNameCommand = new DelegateCommand<string>(ExecuteToggleGroupByPropertyName);
            DefectReports.Filter = target => true;
            EditCommand = new DelegateCommand(ExecuteEdit, CanExecuteEdit);
        }

        protected void OnGroupByPropertyNameChanged()
        {}

        protected void OnFilterPropertyChanged()
        {
            DefectReports.Refresh();
        }

        public void ViewLoaded(Window window)
        {
            _window = window;

            RegisterEventHandlers();

            // Increment the reference  count to prevent disconnection while we're busy.
            _serverRoot.DefectReportsReferenceCounter.Increment(this);
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();

            // We're done, so decrement the reference  count.
            _serverRoot.DefectReportsReferenceCounter.Decrement(this);
        }

        public void SelectionChanged()
        {
            EditCommand.RaiseCanExecuteChanged();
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

        private void SetTime(DateTime utcTime)
        {
            // If Live is selected update the mode. Don't fire any Replay handlers yet just yet. We want to do that
            // once we have the complete set of information which we'll get by also setting the replay time.
            if (Root.Instance.TimeMode != TimeMode.Past)
            {
                // We already document there is a small inaccuracy between the lastest time (like event occurrances) we
                // know about and the PAMS current time since the monitoring module uses a PAMS time span instead of a
                // shift with a specific duration. Therefore to avoid times which are out of a shifts range the SelectedUtcDate
                // is set to the current shift to be displayed. This could be more accurate by simply binding this to the
                // actual live time.
                _timeSpanService.SelectedUtcDate = _timeSpanService.GetCurrentUtcDate();
                // We want to stick to the current shift (if there is one) if we switch form live to replay. If there
                // is no current shift this will be set to null which corresponds to a day.
                _timeSpanService.SelectedShift = _timeSpanService.TryGetCurrentShift();

                // Setting the new mode but not notifying anyone yet. This is semantically equivalent to calling
                // RenewReplayTime, but keeping the old replay time. Note that when switching to Live the value returned
                // by RenewReplayTime will be undefined and therefore no sense to use.
                Root.Instance.TimeMode = TimeMode.Past;
            }

            // Keeping in mind we need to notify, either directly (if no change in time mode change is necessary) or
            // indirectly because the change in time mode will fire events. Setting this property will in any case fire
            // the Replay specific events with all the systems in a correct state to perform queries based on the new
            // replay time.
            Root.Instance.UtcReplayTime = utcTime;
        }

        private void ShowErrorDialog(string message)
        {
            MessageBox.Show(_window, message, "iControl error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void ExecuteSetGroupByPropertyName(string propertyName)
        {
            GroupByPropertyName = propertyName;
        }

        private void ExecuteToggleGroupByPropertyName(string propertyName)
        {
            GroupByPropertyName = (propertyName == GroupByPropertyName) ? string.Empty : propertyName;
        }

        private void Instance_EventEntitiesChanged(object sender, EntitiesChangedEventArgs<Event> e)
        {
            DefectReports.Refresh();
        }

        private void _timeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            RaisePropertyChanged(string.Empty);
        }

        public DataGridCollectionView DefectReports { get; }

        public string GroupByPropertyName
        {
            get
            {
                var groupDescription = DefectReports.GroupDescriptions.FirstOrDefault() as DataGridGroupDescription;
                return (groupDescription != null) ? groupDescription.PropertyName : string.Empty;
            }
            set
            {
                if (value != GroupByPropertyName)
                {
                    // Remove any groupings
                    DefectReports.GroupDescriptions.Clear();
                    DefectReports.SortDescriptions.Clear();

                    if (string.IsNullOrEmpty(value) == false)
                    {
                        // Add the new value
                        DefectReports.GroupDescriptions.Add(new DataGridGroupDescription(value));
                        DefectReports.SortDescriptions.Add(new SortDescription(value, ListSortDirection.Ascending));
                    }

                    // Notify changed
                    OnGroupByPropertyNameChanged();
                    RaisePropertyChanged("GroupByPropertyName");
                }
            }
        }

        public bool ShowAllDefects
        {
            get { return _showAllDefects; }
            set
            {
                if (value != _showAllDefects)
                {
                    _showAllDefects = value;
                    RaisePropertyChanged("ShowAllDefects");
                    OnFilterPropertyChanged();
                }
            }
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand<string> SetGroupByPropertyNameCommand { get; private set; }
        public DelegateCommand<string> ToggleGroupByPropertyNameCommand { get; private set; }
        public DelegateCommand EditCommand { get; private set; }

        private void ExecuteEdit()
        {
            IEnumerable<DefectReportDto> dtos = new DefectReportDto[0];

            _window.Opacity = 0.5;

            try
            {
                var dialog = CreateAddOrEditDefectReportsDialog();
                var viewModel = CreateEditDefectReportsPresentationModel(dialog);
                if (dialog.ShowDialog() ?? false)
                {
                    var liveSelection = _serverRoot.DefectReports.Where(l => l.IsSelected);
                    var selectedIds = liveSelection.Select(d => d.Id);
                    dtos = CreateEditedObjectsToCommit(selectedIds, viewModel);
                    _pamsDataService.CommitEntities(ServerRoot.Instance.SessionToken, dtos);
                    var sync = new Sync.SyncXElement();
                    dtos.First().ToSyncXElement(sync);
                    var args = new ReportIssueEventArgs(this, "Defect report(s) edited",
                        GetType().Name, IssueLevel.Information, new { Ids = string.Join(",", selectedIds), Data = sync });
                    _eventAggregator.GetEvent<ReportIssueEvent>().Publish(args);

                    foreach (var defectReport in liveSelection)
                    {
                        if (viewModel.UpdateWorkOrder)
                        {
                            defectReport.WorkOrder = viewModel.WorkOrder;
                        }
                        if (viewModel.UpdateNotes)
                        {
                            defectReport.Notes = viewModel.Notes;
                        }
                        if (viewModel.UpdateAssignedTo)
                        {
                            defectReport.AssignedTo = viewModel.AssignedTo;
                        }
                        if (viewModel.UpdateActions)
                        {
                            defectReport.Actions = viewModel.SelectedActions;
                        }
                        if (viewModel.UpdateUtcRepairDueDate)
                        {
                            defectReport.UtcRepairDueDate = RepairDueOption.GetMagicDateTime(viewModel.RepairDueOption, viewModel.UtcRepairDueDate);
                        }
                    }

                    _serverRoot.UpdateDefectReports(liveSelection);
                    SelectionHelper.Deselect(_serverRoot.DefectReports);
                    // Refresh otherwise all groups are expanded
                    DefectReports.Refresh();

                    if (viewModel.UpdateAssignedTo)
                    {
                        // Remember the last value assigned for convenience
                        Settings.Default.LastDefectReportAssignedTo = viewModel.AssignedTo;
                    }
                }
            }
            catch (Exception ex)
            {
                EmitCommitError(ex, dtos);
            }
            finally
            {
                _window.Opacity = 1.0;
            }
        }

        private AddOrEditDefectReportsDialog CreateAddOrEditDefectReportsDialog()
        {
            return new AddOrEditDefectReportsDialog
            {
                Owner = _window,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
        }

        private AddOrEditDefectReportsPresentationModel CreateEditDefectReportsPresentationModel(AddOrEditDefectReportsDialog dialog)
        {
            var ls = _serverRoot.DefectReports.Where(l => l.IsSelected);
            var selection = ls.FirstOrDefault();

            var workOrder = ls.All(i => i.WorkOrder == selection.WorkOrder) ? selection.WorkOrder : string.Empty;
            var assignedTo = Settings.Default.LastDefectReportAssignedTo;

            var notes = ls.All(i => i.Notes == selection.Notes) ? selection.Notes : string.Empty;
            var showRepairDueDate = selection.UtcRepairDueDate != null
                                    && ls.All(i => i.UtcRepairDueDate == selection.UtcRepairDueDate);
            var option = showRepairDueDate ? RepairDueOption.FindOption(selection.UtcRepairDueDate.Value) : RepairDueOption.NoDateOption;
            var date = showRepairDueDate ? selection.UtcRepairDueDate.Value : DateTime.UtcNow.AddDays(1);

            var selectedActions = ls.Any(i => !CompareActions(i.Actions, selection.Actions)) ? new Tag[0] :
                    selection.Actions.ToArray();

            var clonedActions = _serverRoot.MasterData.DefectReportActions;
            foreach (var action in clonedActions)
            {
                // Clear all IsSelected flags since view model will base its
                // state on the IsChecked flags of the view models data of the view.
                action.IsSelected = false;
            }

            var actionTrees = TreeStructuredEntityViewModel<Tag>.BuildTrees(
                    clonedActions.Where(ent => ent.IsEnabled)).ToArray();

            var count = ls.Count();

            var presenter = new AddOrEditDefectReportsPresentationModel(dialog, false)
            {
                WorkOrder = workOrder,
                RepairDueOption = option,
                UtcRepairDueDate = date,
                AssignedTo = assignedTo,
                SelectedActions = selectedActions,
                Notes = notes,
                ActionTrees = actionTrees,
                NumberOfSelectedEntities = count
            };
            presenter.ResetUpdateProperties();
            presenter.UpdateAssignedTo = ls.Any(i => i.AssignedTo != assignedTo) && !string.IsNullOrEmpty(assignedTo);
            return presenter;
        }

        private bool CompareActions(Tag[] left, Tag[] right)
        {
            if (left.Count() == right.Count())
            {
                foreach (var a in left)
                {
                    if (!right.Contains(a))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        private IEnumerable<DefectReportDto> CreateEditedObjectsToCommit(IEnumerable<long> ids, 
                                                        AddOrEditDefectReportsPresentationModel viewModel)
        {
            var actionTagIds = viewModel.SelectedActions.Select(i => (int)i.Id).ToArray();

            foreach (var id in ids)
            {
                var defect = new DefectReportDto { Id = id };
                if (viewModel.UpdateWorkOrder)
                {
                    defect.WorkOrder = viewModel.WorkOrder;
                }
                if (viewModel.UpdateNotes)
                {
                    defect.Notes = viewModel.Notes;
                }
                if (viewModel.UpdateAssignedTo)
                {
                    defect.AssignedTo = viewModel.AssignedTo;
                }
                if (viewModel.UpdateActions)
                {
                    defect.ActionTagIds = actionTagIds;
                }
                if (viewModel.UpdateUtcRepairDueDate)
                {
                    defect.UtcRepairDueDate = RepairDueOption.GetMagicDateTime(viewModel.RepairDueOption, viewModel.UtcRepairDueDate);
                }

                yield return defect;
            }
        }

        private bool CanExecuteEdit()
        {
            return _serverRoot.DefectReports.Any(d => d.IsSelected);
        }

        private void EmitCommitError(Exception ex, IEnumerable<DefectReportDto> dtos)
        {
            // Show and log an error dialog.
            var args = new ReportIssueEventArgs(this, ex.Message, GetType().Name, IssueLevel.Error, ex);
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(args);
            Trace.TraceWarning($"Exception: {ex}");

            ShowErrorDialog("Failed to commit changes: " + ex.Message);
        }

        public DateTime Date
        {
            get
            {
                return TimeZoneInfo.ConvertTimeFromUtc(
                    _timeSpanService.GetCurrentUtcDate(),
                    Root.Instance.ActiveSite.TimeZone);
            }
            set
            {
                var utcDate = TimeZoneInfo.ConvertTimeToUtc(value, Root.Instance.ActiveSite.TimeZone);

                Shift shift = null;

                if (_timeSpanService.Mode == TimeSpanMode.Shift)
                {
                    shift = _timeSpanService.TryGetCurrentShift();
                }

                DateTime newUtcReplayTime;

                if (shift != null)
                {
                    var start = utcDate.Add(shift.StartTimeOfDay);
                    // Make sure this wraps over exceeding a whole day, which (the safe bet). Considering we use a shift
                    // it is likely going to be in the very near future (like 51 minutes). Meeting a shift with a
                    // start time at 23:59 has pretty much low probability.
                    var end = start.Add(shift.Duration);
                    newUtcReplayTime = end.Add(TimeSpan.FromTicks(-1));
                }
                else
                {
                    // Simple and robust, just add a day if there is no shift.
                    var end = utcDate.AddDays(1);
                    newUtcReplayTime = end.AddTicks(-1);
                }

                _timeSpanService.SelectedUtcDate = utcDate;
                // Total time span is disabled, don't do any checking. In Day mode we don't care if there are any
                // shifts, we just accept the selected date as is.
                _timeSpanService.SelectedShift = shift;
                Root.Instance.TimeMode = TimeMode.Past;
                Root.Instance.UtcReplayTime = newUtcReplayTime;
            }
        }

        public TimeSpanMode TimeSpanMode
        {
            get { return _timeSpanService.Mode; }
        }

        public ICollection<Shift> Shifts
        {
            get { return _timeSpanService.Shifts; }
        }

        public Shift Shift
        {
            get { return _timeSpanService.TryGetCurrentShift(); }
            set
            {
                if (!ReferenceEquals(value, _timeSpanService.TryGetCurrentShift()))
                {
                    if (Shifts.Contains(value) || (value == null && !Shifts.Any()))
                    {
                        _timeSpanService.SelectedShift = value;
                        Root.Instance.TimeMode = TimeMode.Past;
                        SetTime(_timeSpanService.GetUtcEndTime().AddTicks(-1));
                    }
                }
            }
        }

    }
}
