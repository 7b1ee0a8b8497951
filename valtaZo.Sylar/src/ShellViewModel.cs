/*
 * Acts as the main window's view model, exposing commands for exit, the about box, the map tool
 * window, the timeline tool, help, the tutorial and the change log, and routing them to services,
 * Unity-resolved windows or files opened through the shell. The view calls ViewLoaded once shown,
 * which reopens map tool windows. It calls ViewClosing before shutdown, which can veto the close.
 * Dropped files become an ImportFilesEvent on the event aggregator, and ShowStatsPanel mirrors the
 * IsStatsVisible setting in both directions.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Properties;
using valtaZo.Sylar.Views;
using valtaZo.Sylar.Views.TimelineTool;

namespace valtaZo.Sylar
{
    internal class ShellViewModel : NotificationObject
    {
        readonly ISitesService _sitesService;
        readonly StatusService _statusService;
        readonly IUnityContainer _container;
        readonly IEventAggregator _eventAggregator;
        readonly MapToolWindowsService _mapToolWindowService;
        /// <summary>
        /// Static, so one timeline window is shared by every ShellViewModel instance; it is null
        /// whenever no timeline window is open.
        /// </summary>
        static TimelineTool _timeLineTool;

        public ShellViewModel(ISitesService sitesService, StatusService statusService, IUnityContainer container, IEventAggregator eventAggregator, MapToolWindowsService mapToolWindowService)
        {
            _sitesService = sitesService;
            _statusService = statusService;
            _container = container;
            _eventAggregator = eventAggregator;
            _mapToolWindowService = mapToolWindowService;

            ExitCommand = new DelegateCommand(ExecuteExit);
            ShowAboutBoxCommand = new DelegateCommand(ExecuteShowAboutBox);
            // The two tool commands get CanExecute predicates that read a setting each time the
            // command is queried; the other commands are always enabled.
            OpenMapToolWindowCommand = new DelegateCommand(ExecuteOpenMapToolWindow, CanExecuteOpenMapToolWindow);
            ShowTimelineToolCommand = new DelegateCommand(ExecuteShowTimelineTool, CanExecuteShowTimelineTool);
            OpenHelpCommand = new DelegateCommand(ExecuteOpenHelp);
            BrowseTutorialCommand = new DelegateCommand(ExecuteBrowseTutorial);
            ShowChangeLogCommand = new DelegateCommand(ExecuteShowChangeLog);
            // The Monitor preferences page sets IsStatsVisible directly.
            Settings.Default.PropertyChanged += (s, e) => { if (e.PropertyName == "IsStatsVisible") RaisePropertyChanged("ShowStatsPanel"); };
        }

        void RegisterEventHandlers()
        {
        }

        void ExecuteExit()
        {
            // Closes the main window rather than ending the application directly, so the window's
            // own closing handling still runs.
            Application.Current.MainWindow.Close();
        }

        void ExecuteShowAboutBox()
        {
            _container.Resolve<AboutBoxWindow>().ShowDialog();
        }

        void ExecuteOpenMapToolWindow()
        {
            _mapToolWindowService.OpenMapToolWindow();
        }

        bool CanExecuteOpenMapToolWindow()
        {
            return Settings.Default.IsOpenMapToolWindowCommandEnabled;
        }

        void ExecuteShowTimelineTool()
        {
            // The first call resolves a new window from the container; the Closing handler resets
            // the static field so the next call creates a fresh window instead of touching a
            // closed one.
            if (_timeLineTool == null)
            {
                _timeLineTool = _container.Resolve<TimelineTool>();
                _timeLineTool.Closing += (c, d) => { _timeLineTool = null; };
                _timeLineTool.Show();
            }
            else
            {
                // A minimized window is first restored to Normal; otherwise the existing window is
                // only activated.
                if (_timeLineTool.WindowState == WindowState.Minimized)
                {
                    _timeLineTool.WindowState = WindowState.Normal;
                    _timeLineTool.Activate();
                    return;
                }

                _timeLineTool.Activate();
            }
        }

        bool CanExecuteShowTimelineTool()
        {
            return Settings.Default.IsShowTimelineToolCommandEnabled;
        }

        void ExecuteOpenHelp()
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;

                // Searches only the application base directory, not subfolders; when several files
                // match, the first entry returned is opened.
                string[] helpFiles = Directory.GetFiles(path, "*iControl*.chm");
                if (helpFiles.Length > 0)
                {
                    System.Diagnostics.Process.Start(helpFiles[0]);
                }
                else
                {
                    // Thrown inside the try so a missing file is reported through the same message
                    // box as a failure to start the viewer.
                    throw new ApplicationException("Unable to find help file in '"+path+"'");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Failed to open help file: " + e.Message, "iControl Error");
            }
        }

        void ExecuteBrowseTutorial()
        {
            try
            {
                // The tutorial address comes from settings and is handed to the shell, so the
                // system's handler for that URI opens it; any failure is shown to the user instead
                // of propagating.
                System.Diagnostics.Process.Start(Settings.Default.VideoTutorialUri);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "iControl Error");
            }
        }
        
        void ExecuteShowChangeLog()
        {
            try
            {
                // The change log is looked up next to the executable and opened with the default
                // handler for HTML files.
                System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Release-iControl.html"));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "iControl Error");
            }
        }

        protected void OnImportFiles(ImportFilesEventArgs e)
        {
            // Modules subscribed to ImportFilesEvent do the actual import; this view model only
            // publishes the request.
            _eventAggregator.GetEvent<ImportFilesEvent>().Publish(e);
        }

        public void ViewLoaded()
        {
            RegisterEventHandlers();
            _mapToolWindowService.ReopenMapToolWindows();
        }

        public bool ViewClosing()
        {
            // Execute Close command if present. The command implementer can examine its 
            // return value and abort the close if it returns false.
            if (CloseCommand.RegisteredCommands.Any() && !CloseCommand.CanExecute(null))
            {
                return false;
            }

            // Map tool windows are closed only after the veto check passes, so a cancelled close
            // leaves them open; when no commands are registered the close always goes ahead.
            _mapToolWindowService.CloseMapToolWindows();
            CloseCommand.Execute(null);

            return true;
        }

        public void FilesDropped(string[] fileList)
        {
            // The dropped paths are copied into a list and tagged Interactive; a null array throws
            // here.
            OnImportFiles(new ImportFilesEventArgs { FileList = fileList.ToList(), ImportType = ImportTypes.Interactive });
        }

        #region Public Properties

        public StatusService StatusService
        {
            get { return _statusService; }
        }

        #region ShowStatsPanel property

        private void OnShowStatsPanelChanged()
        {
            // Publishes an informational ReportIssueEvent recording the new state, for example
            // "ShowStatsPanel: True".
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                new ReportIssueEventArgs(this, "ShowStatsPanelChanged", "",
                    IssueLevel.Information, "ShowStatsPanel: " + ShowStatsPanel));
        }

        public bool ShowStatsPanel
        {
            get { return Settings.Default.IsStatsVisible; }
            set
            {
                // Writes through to the setting only on a real change, so assigning the current
                // value raises no notification and reports nothing.
                if (value != Settings.Default.IsStatsVisible)
                {
                    Settings.Default.IsStatsVisible = value;
                    RaisePropertyChanged("ShowStatsPanel");
                    OnShowStatsPanelChanged();
                }
            }
        }

        #endregion //ShowStatsPanel

        #endregion //Public Properties


        #region ExitCommand

        public DelegateCommand ExitCommand { get; private set; }

        #endregion //ExitCommand

        #region OpenMapToolCommand

        public DelegateCommand OpenMapToolWindowCommand { get; private set; }

        #endregion //OpenMapToolCommand

        #region ShowTimelineToolCommand

        public DelegateCommand ShowTimelineToolCommand { get; private set; }

        #endregion //ShowTimelineToolCommand

        public DelegateCommand<object> MainRegionViewActivateCommand { get; private set; }

        #region OpenHelpCommand

        public DelegateCommand OpenHelpCommand { get; private set; }

        #endregion //OpenHelpCommand

        #region BrowseTutorialCommand

        public DelegateCommand BrowseTutorialCommand { get; private set; }

        #endregion //BrowseTutorialCommand
        
        #region ShowChangeLogCommand

        public DelegateCommand ShowChangeLogCommand { get; private set; }

        #endregion //ShowChangeLogCommand

        #region About Command

        public DelegateCommand ShowAboutBoxCommand { get; private set; }

        #endregion //About Command
    }
}
