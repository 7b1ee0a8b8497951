/*
 * Holds per-site settings for the active site of Root.Instance, loaded through ISitesService under
 * a fixed settings id, and publishes each replacement as a SettingsChangedEvent. Nothing happens
 * until Start, which subscribes to active-site and file-change events, loads the first settings
 * and then calls OnStarted. During a site switch, Settings holds the shared empty instance, and
 * after the switch it is reloaded for the new site.
 */
using Microsoft.Practices.Prism.Events;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
	public class SiteControllerWithSettingsBase<SettingsType>
		where SettingsType : class, new()
	{
		private static SettingsType EmptySettings = new SettingsType();

		public SiteControllerWithSettingsBase(IEventAggregator eventAggregator, ISitesService sitesService, string settingsId)
		{
			_root = Root.Instance;
			_eventAggregator = eventAggregator;

			_sitesService = sitesService;
			_settingsId = settingsId;
		}

		public void Start()
		{
			RegisterEventHandlers();

			Settings = LoadSettings();

			OnStarted();
		}

		private void RegisterEventHandlers()
		{
			_root.ActiveSiteChanging += new System.EventHandler<ActiveSiteChangingEventArgs>(_root_ActiveSiteChanging);
			_root.ActiveSiteChanged += new System.EventHandler(_root_ActiveSiteChanged);
			_sitesService.FileChanged += new System.EventHandler<FileChangedEventArgs>(_sitesService_FileChanged);
		}

		private void _root_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
		{
			Settings = EmptySettings;
		}

		private void _root_ActiveSiteChanged(object sender, System.EventArgs e)
		{
			Settings = LoadSettings();
		}

		private void _sitesService_FileChanged(object sender, FileChangedEventArgs e)
		{
			var possiblySameSiteSettings = _settingsId;

			// Reloads only when the changed file belongs to the active site and carries this
			// controller's settings id.
			if (e.SiteName.Equals(Root.Instance.ActiveSite.Name) && e.FileName.Equals(possiblySameSiteSettings))
			{
				Settings = LoadSettings();
			}
		}

		private SettingsType LoadSettings()
		{
			return _sitesService.LoadOrNew<SettingsType>(Root.Instance.ActiveSite.Name, _settingsId);
		}

		protected virtual void OnStarted() { }

		protected SettingsType Settings
		{
			get { return _settings; }
			set
			{
				// Comparison is by reference, so setting EmptySettings when it is already current
				// publishes nothing.
				if (_settings != value)
				{
					OnSettingsChanging(_settings, value);
					_settings = value;
					OnSettingsChanged();
				}
			}
		}
		private SettingsType _settings = EmptySettings;

		protected virtual void OnSettingsChanging(SettingsType oldSettings, SettingsType newSettings) { }
		protected virtual void OnSettingsChanged()
		{
			_eventAggregator.GetEvent<SettingsChangedEvent>().Publish(new SettingsChangedEventArgs { Sender = this });
		}

		private readonly Root _root;
		private readonly IEventAggregator _eventAggregator;
		private readonly ISitesService _sitesService;
		private readonly string _settingsId;
	}
}
