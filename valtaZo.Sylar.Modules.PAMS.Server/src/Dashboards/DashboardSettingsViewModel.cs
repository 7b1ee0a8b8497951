/*
 * Edits a site's dashboard settings, which the sites service stores under the key
 * "PamsServerController". The constructor also attaches this model to its view. Settings are
 * loaded on the first ViewLoaded, and from then on any property change on them marks the model as
 * changed. OK saves only when something has changed, and Cancel does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
	class DashboardSettingsViewModel : SiteSettingsViewModelBase
	{
		private readonly ISitesService _sitesService;
		private PamsServerSiteSettings _settings;
		private bool _valuesChanged;

		public DashboardSettingsViewModel(IDashboardSettingsView view, ISitesService siteService)
			: base("Dashboard")
		{
			View = view;
			View.Model = this;
			_sitesService = siteService;
		}

		public IDashboardSettingsView View { get; set; }

		/// <summary>
		/// A denied save is shown in a message box instead of being thrown. Other exceptions from
		/// the service propagate.
		/// </summary>
		protected override void ExecuteSettingsOk(object dummy)
		{
			if (_valuesChanged)
			{
				try
				{
					_sitesService.Save(SiteName, "PamsServerController", Settings);
				}
				catch (UnauthorizedAccessException)
				{
					MessageBox.Show($"You are not authorized to change PAMS dashboards settings for site '{SiteName}'.", "iControl Error");
				}
			}
		}

		protected override void ExecuteSettingsCancel(object dummy)
		{
		}

		public override void ViewLoaded(DependencyObject view)
		{
			base.ViewLoaded(view);

			// Loads only once, and later loads keep the existing object and its changed flag. The
			// flag starts out false for freshly loaded settings.
			if (Settings == null)
			{
				Settings = _sitesService.LoadOrNew<PamsServerSiteSettings>(SiteName, "PamsServerController");

				RegisterEventHandlers();

				_valuesChanged = false;
			}
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			if (IsViewLoaded)
			{
				UnregisterEventHandlers();
			}
		}

		private void RegisterEventHandlers()
		{
			Settings.PropertyChanged += NewSettings_PropertyChanged;
		}

		private void UnregisterEventHandlers()
		{
			Settings.PropertyChanged -= NewSettings_PropertyChanged;
		}

		private void NewSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_valuesChanged = true;
		}

		public PamsServerSiteSettings Settings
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
	}
}
