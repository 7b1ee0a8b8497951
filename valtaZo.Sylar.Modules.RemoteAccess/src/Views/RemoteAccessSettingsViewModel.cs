/*
 * Edits the remote-access settings of one site. Entries are loaded once, when the view first
 * loads, and are changed in memory by the add, delete and test commands and by protocol selection.
 * They are written back only when the settings dialog is confirmed. The selected entry decides
 * whether Delete and Test are enabled, and a protocol change copies defaults into an entry only
 * where its use-default flags are set. A save refused for lack of permission is reported in a
 * message box rather than passed on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.RemoteAccess.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.RemoteAccess.Views
{
    public class RemoteAccessSettingsViewModel : SiteSettingsViewModelBase
    {
        readonly IUnityContainer _container;
        readonly ISitesService _sitesService;
        RemoteAccessControllerSettings _settings;
        RemoteAccessEntry _selectedEntry;
        UnitCollection _units;
        /// <summary>
        /// The same name is used to load and to save, so both reach the same stored settings for
        /// the site.
        /// </summary>
        private static string _settingsFileName = "RemoteAccessController";

        public RemoteAccessSettingsViewModel(IUnityContainer container, ISitesService sitesService)
            : base("Remote Access")
        {
            _container = container;
            _sitesService = sitesService;
            AddCommand = new DelegateCommand(ExecuteAdd);
            DeleteCommand = new DelegateCommand<object>(ExecuteDelete, CanExecuteDelete);
            TestCommand = new DelegateCommand<object>(ExecuteTest, CanExecuteTest);
            Units = new UnitCollection();
        }

        private void UpdateUnits()
        {
            if (Root.Instance.ActiveSite != null && SiteName.Equals(Root.Instance.ActiveSite.Name))
                Units = Root.Instance.ActiveSite.Units;
            else
                Units = null;
        }

        private void ExecuteAdd()
        {
            // A new entry uses the default port and command line, so the first protocol chosen for
            // it fills in both through SelectedProtocolChanged. Selecting the entry lets the
            // editor show it at once.
            var entry = new RemoteAccessEntry
            {
                Name = Properties.Settings.Default.DefaultRemoteAccessEntryName,
                UseDefaultPort = true,
                UseDefaultCommandLine = true,
            };
            Settings.Entries.Add(entry);
            SelectedEntry = entry;
        }

        /// <summary>
        /// Delete and Test stay disabled until an entry is selected; OnSelectedEntryChanged makes
        /// the buttons query these again.
        /// </summary>
        private bool CanExecuteDelete(object dummy) { return _selectedEntry != null; }
        private void ExecuteDelete(object dummy)
        {
            Settings.Entries.Remove(_selectedEntry);
        }
        private bool CanExecuteTest(object dummy) { return _selectedEntry != null; }
        private void ExecuteTest(object dummy)
        {
            // Test goes through the shared connect command with the selected entry as its
            // parameter, so it uses the entry's current unsaved values.
            RemoteAccessCommands.ConnectCommand.Execute(_selectedEntry);
        }

        protected override void ExecuteSettingsOk(object dummy)
        {
            // Settings are loaded only in ViewLoaded, so saving is skipped if the view never
            // loaded.
            if (IsViewLoaded)
            {
                // Only UnauthorizedAccessException is caught; any other save failure passes to the
                // caller.
                try
                {
                    _sitesService.Save(SiteName, _settingsFileName, Settings);
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("You are not authorized to change remote access settings for site '" + SiteName + "'.",
                                    "iControl Error");
                }
            }
        }

        protected override void ExecuteSettingsCancel(object dummy)
        {
            // Drops the edits by reading the stored settings again.
            SelectedEntry = null;
            Settings = IsViewLoaded ? _sitesService.LoadOrNew<RemoteAccessControllerSettings>(SiteName, _settingsFileName) : null;
        }

        public override void ViewLoaded(DependencyObject view)
        {
            base.ViewLoaded(view);
            Root.Instance.ActiveSiteChanged += Root_ActiveSiteChanged;
            // Loading happens only once, so later loads of the same view keep the edits in memory
            // and do not read the store again.
            if (Settings == null)
            {
                Settings = _sitesService.LoadOrNew<RemoteAccessControllerSettings>(SiteName, _settingsFileName);

                // Units come from the site with the matching name; if no site matches, Units stays
                // the empty collection created in the constructor.
                var site = Root.Instance.Sites.FirstOrDefault(s => s.Name == SiteName);
                if (site != null)
                {
                    Units = site.Units;
                }
            }
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            Root.Instance.ActiveSiteChanged -= Root_ActiveSiteChanged;
        }

        void Root_ActiveSiteChanged(object sender, EventArgs e)
        {
            UpdateUnits();
        }

        void OnSelectedEntryChanged()
        {
            ((DelegateCommandBase)DeleteCommand).RaiseCanExecuteChanged();
            ((DelegateCommandBase)TestCommand).RaiseCanExecuteChanged();
        }

        public void SelectedProtocolChanged(RemoteAccessEntry entry, IRemoteAccessProtocol protocol)
        {
            // Example: an entry with UseDefaultPort true, switched to a protocol whose default
            // port is 22, gets Port 22; with the flag false it keeps its own port. A null entry or
            // protocol leaves everything unchanged.
            if ((entry != null) && (protocol != null))
            {
                if (entry.UseDefaultPort)
                    entry.Port = protocol.DefaultPort;
                if (entry.UseDefaultCommandLine)
                {
                    entry.CommandLineFileName = protocol.DefaultCommandLineFileName;
                    entry.CommandLineArgs = protocol.DefaultCommandLineArgs;
                }
            }
        }

        void NewSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public RemoteAccessControllerSettings Settings
        {
            get { return _settings; }
            private set
            {
                if (value != _settings)
                {
                    _settings = value;
                    RaisePropertyChanged("Settings");
                }
            }
        }

        public RemoteAccessEntry SelectedEntry
        {
            get { return _selectedEntry; }
            set
            {
                // Command availability is refreshed before the property change is raised, so the
                // buttons are already updated when the bindings react.
                if (value != _selectedEntry)
                {
                    _selectedEntry = value;
                    OnSelectedEntryChanged();
                    RaisePropertyChanged("SelectedEntry");
                }
            }
        }

        public List<IRemoteAccessProtocol> Protocols
        {
            get
            {
                // Resolved from the container on each read, so every get returns a new list of the
                // registered protocols.
                return _container.ResolveAll<IRemoteAccessProtocol>().ToList();
            }
        }

        public UnitCollection Units
        {
            get { return _units; }
            set
            {
                if (value != _units)
                {
                    _units = value;
                    RaisePropertyChanged("Units");
                }
            }
        }

        public DelegateCommand AddCommand { get; private set; }
        public DelegateCommand<object> DeleteCommand { get; private set; }
        public DelegateCommand<object> TestCommand { get; private set; }
    }
}
