/*
 * Copies the site's file server settings into the model whenever the base site controller,
 * registered under "FileServerController", reports a settings change.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class FileServerSiteSettingsController : SiteControllerWithSettingsBase<FileServerSiteSettings>
  {
    // Methods
    public FileServerSiteSettingsController(Model model, IEventAggregator eventAggregator, ISitesService sitesService)
      : base(eventAggregator, sitesService, "FileServerController")
    {
      _model = model;
    }

    // Callbacks
    protected override void OnSettingsChanged()
    {
      // The base handler runs before the copy.
      base.OnSettingsChanged();
      _model.SiteSettings = Settings;
    }

    // Fields
    private readonly Model _model;
  }
}
