/*
 * Static WPF commands for the server module's menus and grids. They open the editor windows, the
 * dashboards and the as-built tool, filter events and units by the current event selection, switch
 * between the dashboard utilisation and timeline columns, and acknowledge selected live events.
 * Each window command keeps at most one window in a static field; the window is resolved through
 * the service locator and the field is cleared when that window closes. The visibility commands
 * read the selection from ServerRoot.Instance.Events and write ShowEvents or ShowRelatedData flags
 * on shared objects. The static constructor makes settings and session-token changes refresh the
 * can-execute state of the four gated window commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Views;
using valtaZo.Sylar.Modules.PAMS.Server.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public static class Commands
    {
        /// <summary>
        /// The static property initialisers run before this body, so the commands exist by the time
        /// the handlers can call RaiseCanExecuteChanged on them. The subscriptions stay for the
        /// life of the process.
        /// </summary>
        static Commands()
        {
            valtaZo.Sylar.Modules.PAMS.Server.Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Properties_Settings_Default_PropertyChanged);
            ServerRoot.Instance.ServerTokenChanged += new EventHandler(Instance_ServerTokenChanged);
        }

        /// <summary>
        /// One open instance per tool, and null means none is open. Each window's Closing handler
        /// sets its field back to null, so the next command call builds a fresh window instead of
        /// activating a closed one.
        /// </summary>
        private static DataEditorWindow _dataEditorWindow;
        private static MasterDataEditorWindow _masterDataEditorWindow;
        private static MaintenanceDashboard _maintenanceDashboard;
        private static ProductionDashboard _productionDashboard;
        private static AsBuiltTool _asBuiltTool;

        /// <summary>
        /// Its can-execute check always returns true, so this command is never disabled.
        /// </summary>
        public static DelegateCommand SwitchUtilisationView { get; } = new DelegateCommand(ExecuteSwitchUtilisationView, CanSwitchUtilisationView);

        public static DelegateCommand ShowDataEditorCommand { get; } = new DelegateCommand(ExecuteShowDataEditor, CanExecuteShowDataEditor);

        /// <summary>
        /// Creates the data editor on the first call, or after the last one has closed. Otherwise
        /// it only brings the open window to the front.
        /// </summary>
        private static void ExecuteShowDataEditor()
        {
            if (_dataEditorWindow == null)
            {
                _dataEditorWindow = ServiceLocator.Current.GetInstance<DataEditorWindow>();
                // Clearing the field on Closing keeps a closed window from being reactivated; the
                // next call resolves a new instance.
                _dataEditorWindow.Closing += (sender, e) =>
                {
                    _dataEditorWindow = null;
                };

                // The main window owns the editor, so the editor stays above it and is minimised
                // and closed with it.
                _dataEditorWindow.Owner = Application.Current.MainWindow;
                _dataEditorWindow.Show();

                // The ?. only covers the locator returning no aggregator. When an aggregator is
                // resolved, the launch is reported as an information-level issue.
                ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Events.IEventAggregator>()
                    ?.GetEvent<ReportIssueEvent>()
                    .Publish(new ReportIssueEventArgs(null, "Data Editor Launched", "iControl", Sylar.Infrastructure.IssueLevel.Information));
            }
            else
            {
                _dataEditorWindow.Activate();
            }
        }

        /// <summary>
        /// There are two modes. With permissions off, the user setting alone enables the editor.
        /// With permissions on, the session token's permissions must grant view level for the data
        /// access codes. The settings and token handlers below make buttons re-run this check.
        /// </summary>
        private static bool CanExecuteShowDataEditor()
        {
            if (ServerRoot.Instance.UsePermissions == false)
            {
                return Properties.Settings.Default.IsDataEditorToolEnabled;
            }
            else
            {
                return Permissions.HasAccessPermission(ServerRoot.Instance.SessionToken.UserPermissions, Permissions.DataAccessCodes, Permissions.ViewAccessLevel);
            }
        }

        public static DelegateCommand ShowMasterDataEditorCommand { get; } = new DelegateCommand(ExecuteShowMasterDataEditor, CanExecuteShowMasterDataEditor);

        /// <summary>
        /// Same single-window pattern as the data editor, with its own field and launch message.
        /// </summary>
        private static void ExecuteShowMasterDataEditor()
        {
            if (_masterDataEditorWindow == null)
            {
                _masterDataEditorWindow = ServiceLocator.Current.GetInstance<MasterDataEditorWindow>();
                _masterDataEditorWindow.Closing += (sender, e) =>
                {
                    _masterDataEditorWindow = null;
                };

                _masterDataEditorWindow.Owner = Application.Current.MainWindow;
                _masterDataEditorWindow.Show();

                ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Events.IEventAggregator>()
                    ?.GetEvent<ReportIssueEvent>()
                    .Publish(new ReportIssueEventArgs(null, "Master Data Editor Launched", "iControl", Sylar.Infrastructure.IssueLevel.Information));
            }
            else
            {
                _masterDataEditorWindow.Activate();
            }
        }

        /// <summary>
        /// Uses the master-data setting flag, or the master-data access codes at view level when
        /// permissions are on.
        /// </summary>
        private static bool CanExecuteShowMasterDataEditor()
        {
            if (ServerRoot.Instance.UsePermissions == false)
            {
                return Properties.Settings.Default.IsMasterDataEditorToolEnabled;
            }
            else
            {
                return Permissions.HasAccessPermission(ServerRoot.Instance.SessionToken.UserPermissions, Permissions.MasterDataAccessCodes, Permissions.ViewAccessLevel);
            }
        }

        public static DelegateCommand ShowMaintenanceDashboardCommand { get; } = new DelegateCommand(ExecuteShowMaintenanceDashboard, CanExecuteShowMaintenanceDashboard);

        /// <summary>
        /// Unlike the editors, no Owner is set here and no launch message is published.
        /// </summary>
        private static void ExecuteShowMaintenanceDashboard()
        {
            if (_maintenanceDashboard == null)
            {
                _maintenanceDashboard = ServiceLocator.Current.GetInstance<MaintenanceDashboard>();
                _maintenanceDashboard.Closing += (sender, e) =>
                {
                    _maintenanceDashboard = null;
                };

                _maintenanceDashboard.Show();
            }
            else
            {
                _maintenanceDashboard.Activate();
            }
        }

        /// <summary>
        /// When permissions are off, both dashboards share the AreDashboardsEnabled setting. When
        /// permissions are on, each dashboard has its own access codes.
        /// </summary>
        private static bool CanExecuteShowMaintenanceDashboard()
        {
            if (ServerRoot.Instance.UsePermissions == false)
            {
                return Properties.Settings.Default.AreDashboardsEnabled;
            }
            else
            {
                return Permissions.HasAccessPermission(ServerRoot.Instance.SessionToken.UserPermissions, Permissions.MaintenanceDashboardAccessCodes, Permissions.ViewAccessLevel);
            }
        }

        public static DelegateCommand ShowProductionDashboardCommand { get; } = new DelegateCommand(ExecuteShowProductionDashboard, CanExecuteShowProductionDashboard);

        /// <summary>
        /// Same pattern as the maintenance dashboard. It has its own static field, so both
        /// dashboards can be open at the same time.
        /// </summary>
        private static void ExecuteShowProductionDashboard()
        {
            if (_productionDashboard == null)
            {
                _productionDashboard = ServiceLocator.Current.GetInstance<ProductionDashboard>();
                _productionDashboard.Closing += (sender, e) =>
                {
                    _productionDashboard = null;
                };

                _productionDashboard.Show();
            }
            else
            {
                _productionDashboard.Activate();
            }
        }

        private static bool CanExecuteShowProductionDashboard()
        {
            if (ServerRoot.Instance.UsePermissions == false)
            {
                return Properties.Settings.Default.AreDashboardsEnabled;
            }
            else
            {
                return Permissions.HasAccessPermission(ServerRoot.Instance.SessionToken.UserPermissions, Permissions.ProductionDashboardAccessCodes, Permissions.ViewAccessLevel);
            }
        }

        /// <summary>
        /// No can-execute delegate is given, so neither settings nor permissions gate this command
        /// and the change handlers below do not refresh it.
        /// </summary>
        public static DelegateCommand ShowAsBuiltToolCommand { get; } = new DelegateCommand(ExecuteShowAsBuiltTool);

        private static void ExecuteShowAsBuiltTool()
        {
            if (_asBuiltTool == null)
            {
                _asBuiltTool = ServiceLocator.Current.GetInstance<AsBuiltTool>();
                _asBuiltTool.Closing += (sender, e) =>
                {
                    _asBuiltTool = null;
                };

                _asBuiltTool.Owner = Application.Current.MainWindow;
                _asBuiltTool.Show();

                ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Events.IEventAggregator>()
                    ?.GetEvent<ReportIssueEvent>()
                    .Publish(new ReportIssueEventArgs(null, "As-built tool opened", "iControl", Sylar.Infrastructure.IssueLevel.Information));
            }
            else
            {
                _asBuiltTool.Activate();
            }
        }

        /// <summary>
        /// Toggles which of the two dashboard columns is visible. If both flags are true, the first
        /// branch wins: timeline becomes true and utilisation becomes false. If both are false,
        /// nothing changes. Writing a setting raises its PropertyChanged, which also refreshes the
        /// window commands' can-execute state.
        /// </summary>
        private static void ExecuteSwitchUtilisationView()
        {
            if (Properties.Settings.Default.DashboardShowUtilizationColumn == true)
            {
                Properties.Settings.Default.DashboardShowTimelineColumn = true;
                Properties.Settings.Default.DashboardShowUtilizationColumn = false;
            }
            else if (Properties.Settings.Default.DashboardShowTimelineColumn == true)
            {
                Properties.Settings.Default.DashboardShowTimelineColumn = false;
                Properties.Settings.Default.DashboardShowUtilizationColumn = true;
            }
        }

        private static bool CanSwitchUtilisationView()
        {
            return true;
        }

        public static DelegateCommand<EventCodeInfo> HideEventsCommand { get; } = new DelegateCommand<EventCodeInfo>(ExecuteHideEvents);

        /// <summary>
        /// Events with an Id of 0 or less are skipped. Distinct makes each event code change once,
        /// even when many selected events share it.
        /// </summary>
        private static void ExecuteHideEvents(EventCodeInfo eventCode)
        {
            foreach (EventCodeInfo ec in ServerRoot.Instance.Events.Where(en => en.IsSelected && (en.Id > 0)).Select(en => en.EventCodeInfo).Distinct())
            {
                ec.ShowEvents = false;
            }
        }

        public static DelegateCommand<EventCodeInfo> ShowEventsCommand { get; } = new DelegateCommand<EventCodeInfo>(ExecuteShowEvents);

        /// <summary>
        /// Mirror of the hide command, with the same selection rules, turning ShowEvents back on.
        /// </summary>
        private static void ExecuteShowEvents(EventCodeInfo eventCode)
        {
            foreach (EventCodeInfo ec in ServerRoot.Instance.Events.Where(en => en.IsSelected && (en.Id > 0)).Select(en => en.EventCodeInfo).Distinct())
            {
                ec.ShowEvents = true;
            }
        }

        public static DelegateCommand<EventCodeInfo> ShowOnlyEventsWithSelectedEventCodesCommand { get; } = new DelegateCommand<EventCodeInfo>(ExecuteShowOnlyEventsWithSelectedEventCodes);

        /// <summary>
        /// Makes the event codes of the selected events the only ones shown. Each master-data code
        /// gets ShowEvents true if a selected event uses it, and false otherwise.
        /// </summary>
        private static void ExecuteShowOnlyEventsWithSelectedEventCodes(EventCodeInfo eventCode)
        {
            IEnumerable<Event> selectedEvents = ServerRoot.Instance.Events.Where(en => en.IsSelected && (en.Id > 0));
            // With nothing selected the method returns before the loop, so an empty selection
            // leaves every code filter as it was instead of hiding all codes.
            if (selectedEvents.Count() == 0)
            {
                return;
            }
            IEnumerable<EventCodeInfo> selectedEventCodes = selectedEvents.Select(en => en.EventCodeInfo).Distinct();
            if (selectedEventCodes.Count() == 0)
            {
                return;
            }

            // Example: the selected events use codes A and A, and master data holds A, B and C.
            // Afterwards A is shown and B and C are hidden.
            foreach (EventCodeInfo ec in ServerRoot.Instance.MasterData.EventCodeInfos)
            {
                ec.ShowEvents = selectedEventCodes.Contains(ec);
            }
        }

        public static DelegateCommand HideUnitsOfSelectedEventsCommand = new DelegateCommand(ExecuteHideUnitsOfSelectedEvents);

        private static void ExecuteHideUnitsOfSelectedEvents()
        {
            HideOrShowUnitsOfSelectedEvents(false);
        }

        public static DelegateCommand ShowUnitsOfSelectedEventsCommand = new DelegateCommand(ExecuteShowUnitsOfSelectedEvents);
        
        private static void ExecuteShowUnitsOfSelectedEvents()
        {
            HideOrShowUnitsOfSelectedEvents(true);
        }

        /// <summary>
        /// Sets ShowRelatedData on each distinct unit that owns the device of a selected event.
        /// Units with no selected event keep their current flag.
        /// </summary>
        private static void HideOrShowUnitsOfSelectedEvents(bool show)
        {
            IEnumerable<Event> selectedEvents = ServerRoot.Instance.Events.Where(en => en.IsSelected && (en.Id > 0));
            if (selectedEvents.Count() > 0)
            {
                foreach (valtaZo.Sylar.Infrastructure.Unit u in selectedEvents.Select(en => en.Device.Unit).Distinct())
                {
                    u.ShowRelatedData = show;
                }
            }
        }

        public static DelegateCommand ShowOnlyUnitsOfSelectedEventsCommand = new DelegateCommand(ExecuteShowOnlyUnitsOfSelectedEvents);

        private static void ExecuteShowOnlyUnitsOfSelectedEvents()
        {
            // With at least one selected event, every unit of Root.Instance.ActiveSite is set:
            // shown if a selected event's device belongs to it, hidden otherwise. With no
            // selection nothing changes.
            IEnumerable<Event> selectedEvents = ServerRoot.Instance.Events.Where(en => en.IsSelected && (en.Id > 0));
            if (selectedEvents.Count() > 0)
            {
                IEnumerable<valtaZo.Sylar.Infrastructure.Unit> selectedUnits = selectedEvents.Select(en => en.Device.Unit).Distinct();
                foreach (valtaZo.Sylar.Infrastructure.Unit u in Root.Instance.ActiveSite.Units)
                {
                    u.ShowRelatedData = selectedUnits.Contains(u);
                }
            }
        }

        public static DelegateCommand ShowAllEventsCommand = new DelegateCommand(ExecuteShowAllEvents);

        private static void ExecuteShowAllEvents()
        {
            // Resets the code filter so that every master-data event code is shown again, whatever
            // the selection.
            foreach (EventCodeInfo ec in ServerRoot.Instance.MasterData.EventCodeInfos)
            {
                ec.ShowEvents = true;
            }
        }
        public static DelegateCommand AcknowledgeSelectedActiveEventsCommand = new DelegateCommand(AcknowledgeSelectedActiveEvents, CanShowAcknowledgeSelectedActiveEvents);

        private static void AcknowledgeSelectedActiveEvents()
        {
            // Selected live events that have a positive Id and no acknowledgement date yet. The
            // query is deferred, so Any, Count, the DTO projection and the final loop each
            // evaluate it again against LiveEvents.
            var eventsToAcknowledge = ServerRoot.Instance.LiveEvents.Where(e => e.IsSelected).Where(e => e.Id > 0).Where(e => !e.UtcAcknowledgedDate.HasValue);
            if (eventsToAcknowledge.Any())
            {
                try
                {
                    var dataService = new DataService();
                    var now = DateTime.UtcNow;

                    // Nothing is sent unless the user answers Yes. The count in the prompt comes
                    // from the same filter that builds the batch.
                    if (MessageBox.Show($"Are you sure you want to acknowledge the {eventsToAcknowledge.Count()} selected events?", PamsServerConstants.DataEditorWindowHeader, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Each DTO is built from a new Event that carries only the Id and the
                        // shared acknowledgement time, so one timestamp applies to the whole
                        // batch.
                        var dtos = eventsToAcknowledge.Select(l => new Event() { Id = l.Id, UtcAcknowledgedDate = now }).Select(l => EventTranslator.ToDTO(l)).ToArray();
                        dataService.CommitEntities(ServerRoot.Instance.SessionToken, dtos);

                        // Local events are stamped only after CommitEntities returns. If it
                        // throws, control jumps to the catch and the live events keep no
                        // acknowledgement date.
                        foreach (var liveEvent in eventsToAcknowledge)
                        {
                            liveEvent.UtcAcknowledgedDate = now;
                        }
                    }
                }
                catch (Exception ex)
                {
                    HandleCommitException(ex);
                }
            }
        }

        /// <summary>
        /// Enabled whenever the time mode is anything other than Present.
        /// </summary>
        private static bool CanShowAcknowledgeSelectedActiveEvents()
        {
            return !Root.Instance.TimeMode.Equals(TimeMode.Present);
        }

        /// <summary>
        /// If an event aggregator can be resolved, the failure is published as an error issue, with
        /// the full exception text in a CommitError. The message box is shown in every case.
        /// </summary>
        private static void HandleCommitException(Exception ex)
        {
            var eventAggregator = ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Events.IEventAggregator>();

            if (eventAggregator != null)
            {
                var reportIssueEvent = eventAggregator.GetEvent<ReportIssueEvent>();
                var message = ex.Message;
                var system = "iControl";
                var level = IssueLevel.Error;
                var innerIssue = new CommitError() { Exception = ex.ToString() };

                reportIssueEvent.Publish(new ReportIssueEventArgs(null, message, system, level, innerIssue));
            }

            ShowErrorDialog($"Failed to commit changes: {ex.Message}");
        }

        private static void ShowErrorDialog(string message)
        {
            MessageBox.Show(Application.Current.MainWindow, message, "iControl error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Any setting change, not only the tool flags, makes the four gated window commands
        /// re-query their can-execute state.
        /// </summary>
        private static void Properties_Settings_Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowDataEditorCommand.RaiseCanExecuteChanged();
            ShowMasterDataEditorCommand.RaiseCanExecuteChanged();
            ShowMaintenanceDashboardCommand.RaiseCanExecuteChanged();
            ShowProductionDashboardCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new session token can carry different permissions, so the four gated window commands
        /// re-evaluate their can-execute state.
        /// </summary>
        private static void Instance_ServerTokenChanged(object sender, EventArgs e)
        {
            ShowDataEditorCommand.RaiseCanExecuteChanged();
            ShowMasterDataEditorCommand.RaiseCanExecuteChanged();
            ShowMaintenanceDashboardCommand.RaiseCanExecuteChanged();
            ShowProductionDashboardCommand.RaiseCanExecuteChanged();
        }
    }
}
