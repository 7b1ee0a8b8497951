/*
 * Drives the site settings window by listing the sites service's site names in sorted order,
 * tracking the selected name and offering commands that add a site, delete the selected one or
 * close the window. The view must call ViewLoaded and ViewUnloaded in pairs. Loading registers the
 * local OK and Cancel commands into the shared composite commands, subscribes to SiteNamesChanged,
 * fills the list and selects the active site. Unloading undoes the registration and the
 * subscription. Each later change to the service's names rebuilds the list, and each change of the
 * selection re-queries whether delete is allowed.
 */
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Views
{
	internal sealed class SiteSettingsViewModel : NotificationObject
	{
        #region private fields

        private readonly IEventAggregator _eventAggregator;
		private readonly ISitesService _sitesService;
        private List<string> _siteNames;
        private string _selectedSiteName;
        /// <summary>
        /// The OK and Cancel commands are kept in fields so that the same instances registered on
        /// load can be unregistered on unload.
        /// </summary>
        private readonly DelegateCommand settingsOkCommand;
        private readonly DelegateCommand settingsCancelCommand;

		#endregion

		#region Public Constructors

		public SiteSettingsViewModel(ISiteSettingsWindow view, IEventAggregator eventAggregator, ISitesService sitesService)
		{
			View = view;
			_eventAggregator = eventAggregator;
			_sitesService = sitesService;

			AddNewSiteCommand = new DelegateCommand(ExecuteAddNewSite);
			// Delete is enabled only while a site name is selected; OnSelectedSiteChanged
			// re-raises CanExecuteChanged so the button follows the selection.
			DeleteSelectedSiteCommand = new DelegateCommand(ExecuteDeleteSelectedSite, CanDeleteSelectedSite);
            settingsOkCommand = new DelegateCommand(ExecuteSettingsOk);
            settingsCancelCommand = new DelegateCommand(ExecuteSettingsCancel);

            // Hands this model to the view, so the view passed in must not be null.
            View.Model = this;
		}

        #endregion

        #region  Private Methods

		private void RegisterEventHandlers()
		{
			_sitesService.SiteNamesChanged += _sitesService_SiteNamesChanged;
        }

		private void UnregisterEventHandlers()
		{
			_sitesService.SiteNamesChanged -= _sitesService_SiteNamesChanged;
        }

		private void RegisterCommands()
		{
			Infrastructure.Commands.SettingsOkCommand.RegisterCommand( settingsOkCommand );
			Infrastructure.Commands.SettingsCancelCommand.RegisterCommand( settingsCancelCommand );
		}

		private void UnregisterCommands()
		{
			Infrastructure.Commands.SettingsOkCommand.UnregisterCommand( settingsOkCommand );
			Infrastructure.Commands.SettingsCancelCommand.UnregisterCommand( settingsCancelCommand );
		}

        private void UpdateSiteNames()
        {
            // Copying into a new list matters because the SiteNames setter compares references: a
            // fresh list raises PropertyChanged even when the names are unchanged.
            List<string> newSiteNames = _sitesService.SiteNames.ToList();
				newSiteNames.Sort();
            SiteNames = newSiteNames;
        }

		/// <summary>
		/// Tries the base name first, then appends "(1)", "(2)" and so on with no space until the
		/// service reports no such site; with "New site" and "New site(1)" taken, it returns "New
		/// site(2)".
		/// </summary>
		private string GenerateUnusedSiteName( string baseName )
		{
			int number = 0;
			string siteName = baseName;
			while ( _sitesService.SiteExist( siteName ) )
			{
				number++;
				siteName = baseName+"("+number+")";
			}

			return siteName;
		}

		#endregion

		#region Commands

		private void ExecuteAddNewSite()
		{
			try
			{
				SiteNameDialog nameDlg = new SiteNameDialog();
				nameDlg.SiteName = GenerateUnusedSiteName( "New site" );
				// Makes the window that hosts the view the owner of the dialog; this relies on the
				// view being a DependencyObject.
				nameDlg.Owner = ( View as DependencyObject ).GetParentWindow();
                bool? result = nameDlg.ShowDialog();
				if ( result.GetValueOrDefault() )
				{
					// The list itself is refreshed by the SiteNamesChanged handler, not here;
					// selecting the new name also re-enables delete.
					_sitesService.AddSite( nameDlg.SiteName );
                    SelectedSiteName = nameDlg.SiteName;
                }
			}
			catch ( Exception ex )
			{
				MessageBox.Show( ex.Message, "iControl Error" );
			}
		}

		private void ExecuteDeleteSelectedSite()
		{
			try
			{
				// Only a Yes answer removes the site, and any exception from the service is shown
				// in a message box instead of propagating.
				if ( MessageBox.Show( ( View as DependencyObject ).GetParentWindow(), "Are you sure you want to delete the site " + SelectedSiteName + "?", "Delete selected site", MessageBoxButton.YesNo ) == MessageBoxResult.Yes )
					_sitesService.RemoveSite( SelectedSiteName );
			}
			catch ( Exception ex )
			{
				MessageBox.Show( ex.Message, "iControl Error" );
			}
		}

		private bool CanDeleteSelectedSite()
		{
			return !String.IsNullOrEmpty( SelectedSiteName );
		}

        /// <summary>
        /// OK and Cancel both just close the view, because adds and deletes already went straight
        /// to the sites service when they were made.
        /// </summary>
        private void ExecuteSettingsOk()
        {
	        this.View.Close();
        }

        private void ExecuteSettingsCancel()
        {
	        this.View.Close();
        }

        private void OnSelectedSiteChanged()
        {
            DeleteSelectedSiteCommand.RaiseCanExecuteChanged();
        }

		#endregion

		#region Public Methods

		public void ViewClosed()
		{
			Infrastructure.Commands.SettingsCloseCommand.Execute( "" );
		}

		/// <summary>
		/// Registration comes before the list is filled, so a name change that happens after this
		/// point still reaches the handler.
		/// </summary>
		public void ViewLoaded()
		{
			RegisterCommands();
			RegisterEventHandlers();

			UpdateSiteNames();
			SelectedSiteName = Root.Instance.ActiveSite.Name;
        }

		public void ViewUnloaded()
		{
			UnregisterCommands();
			UnregisterEventHandlers();
		}

        #endregion

        #region Event Handlers

		private void _sitesService_SiteNamesChanged(object sender, EventArgs e)
		{
			UpdateSiteNames();
		}

		#endregion

        #region Public Properties

        public ISiteSettingsWindow View { get; private set; }

        /// <summary>
        /// Yields an empty string when the service is not a DirectorySitesService, because only
        /// that type exposes a folder.
        /// </summary>
        public string SitesFolder
        {
            get
            {
                DirectorySitesService service = _sitesService as DirectorySitesService;
                if (service == null)
                    return String.Empty;

                return service.SitesFolder;
            }
        }

        public List<string> SiteNames
        {
            get { return _siteNames; }
            set
            {
                // This is a reference comparison, so assigning a different list with the same
                // contents still notifies.
                if (value != _siteNames)
                {
                    _siteNames = value;
                    RaisePropertyChanged("SiteNames");
                }
            }
        }

        public string SelectedSiteName
        {
            get { return _selectedSiteName; }
            set
            {
                // Strings compare by value here, so assigning the current name again neither
                // notifies nor re-queries the delete command.
                if (value != _selectedSiteName)
                {
                    this._selectedSiteName = value;
                    RaisePropertyChanged("SelectedSiteName");
                    OnSelectedSiteChanged();
                }
            }
        }

        public DelegateCommand AddNewSiteCommand { get; private set; }

        public DelegateCommand DeleteSelectedSiteCommand { get; private set; }

		#endregion
	}
}
