/*
 * Keeps the sites held in Root in step with the site names the sites service reports, and keeps
 * one of them active. Start and each SiteNamesChanged event first remove and add sites, loading
 * each new site's settings (time zone, spatial reference, geoid height, bounding box and units),
 * then choose the active site. A change to a site's settings file reloads that site's settings.
 * Activate and identify requests from the event aggregator are handled on the UI thread: they
 * switch the active site or report sites and active-site units whose names match.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
  class SiteController
  {
    /// <summary>
    /// Name of each site's settings file; FileChanged compares only the file-name part of a changed
    /// path against it.
    /// </summary>
    public static string SettingsFileName = "SiteController";

    private readonly IEventAggregator _eventAggregator;
    private readonly ISitesService _sitesService;
    private readonly ITimeSpanService _timeSpanService;
    private readonly ICoordinateTransformService _coordinateTransformService;
    private readonly Root _root;

    public SiteController(IEventAggregator eventAggregator, ISitesService sitesService, ITimeSpanService timeSpanService, ICoordinateTransformService coordinateTransformService, Root root)
    {
      _eventAggregator = eventAggregator;
      _sitesService = sitesService;
      _timeSpanService = timeSpanService;
      _coordinateTransformService = coordinateTransformService;
      _root = root;
      _sitesService.SiteNamesChanged += _sitesService_SiteNamesChanged;
      _sitesService.FileChanged += _sitesService_FileChanged;
      // The final true keeps the subscriber strongly referenced, so these handlers stay subscribed
      // for the controller's lifetime.
      eventAggregator.GetEvent<ActivateEvent>().Subscribe(HandleActivate, ThreadOption.UIThread, true);
      eventAggregator.GetEvent<IdentifyEntityEvent>().Subscribe(HandleIdentifyLocation, ThreadOption.UIThread, true);
    }

    /// <summary>
    /// Does nothing if the site is already active. On the first activation the old site is null, so
    /// no units are cleared and the saved name stays as it is; on later switches the old site's
    /// units are emptied and the new name is stored for the next UpdateActiveSite.
    /// </summary>
    private void ActivateSite(Site site)
    {
      if (site == _root.ActiveSite)
        return;
      var oldSite = _root.ActiveSite;
      _root.ActiveSite= site;
      if (oldSite == null)
        return;
      oldSite.Units.Clear();
      Properties.Settings.Default.ActiveSiteName = site.Name;
    }

    private void UpdateSiteSettings(Site site)
    {
      var settings = _sitesService.LoadOrNew<SiteControllerSettings>(site.Name, SettingsFileName);
      // Matches the stored id against system time zones; a missing or unknown id falls back to the
      // local zone.
      site.TimeZone = FindUnitOrDefault(id => TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(z => z.Id == id), settings.TimeZoneId, TimeZoneInfo.Local);
      // An Srid of zero or less selects WorldMercator instead of a lookup.
      if (settings.Srid > 0)
      {
        var srid = settings.Srid;
        try
        {
          var spatialReferenceSystem = _coordinateTransformService.GetSpatialReferenceSystem(srid);
          if (settings.UseAffineTransformation)
          {
            // Matrix operations append, so points are rotated by YawAngle degrees, then scaled,
            // then offset. Example: yaw 90, scale 2,2, offset 10,0 maps (1,0) to (0,1), then
            // (0,2), then (10,2).
            var transformMatrix = new Matrix();
            transformMatrix.Rotate(settings.YawAngle);
            transformMatrix.Scale(settings.ScaleX, settings.ScaleY);
            transformMatrix.Translate(settings.OffsetX, settings.OffsetY);
            site.Srs = new SpatialReferenceSystemInfo(spatialReferenceSystem, transformMatrix, settings.LocalName);
          }
          else
            site.Srs = spatialReferenceSystem;
        }
        catch (Exception ex)
        {
          // On failure Srs keeps its previous value; the warning is published and shown, and
          // loading continues with the units below.
          _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Unable to set spatial references system", "iControl", IssueLevel.Warning, ex.Message));
          System.Windows.MessageBox.Show("Unable to set spatial references system '" + srid + "' on site '" + site.Name + "': " + ex.Message, "iControl error");
        }
      }
      else
        site.Srs = _coordinateTransformService.WorldMercator;
      site.GeoidHeight = settings.GeoidHeight;
      site.BoundingBox = settings.BoundingBox;
      site.UnitOfMass = FindUnitOrDefault(UnitOfMassInfo.FindUnitById, settings.UnitOfMassId, UnitOfMassInfo.MetricTon);
      site.UnitOfMassRate = FindUnitOrDefault(UnitOfMassRateInfo.FindUnitById, settings.UnitOfMassRateId, UnitOfMassRateInfo.MetricTonsPerHour);
      site.UnitOfVolume = FindUnitOrDefault(UnitOfVolumeInfo.FindUnitById, settings.UnitOfVolumeId, UnitOfVolumeInfo.BankCubicMeter);
      site.UnitOfLiquidVolume = FindUnitOrDefault(UnitOfVolumeInfo.FindUnitById, settings.UnitOfLiquidVolumeId, UnitOfVolumeInfo.Liter);
      site.UnitOfVolumetricRate = FindUnitOrDefault(UnitOfVolumetricRateInfo.FindUnitById, settings.UnitOfVolumetricRateId, UnitOfVolumetricRateInfo.BankCubicMetersPerHour);
      site.UnitOfDensity = FindUnitOrDefault(UnitOfDensityInfo.FindUnitById, settings.UnitOfDensityId, UnitOfDensityInfo.MetricTonsPerCubicMeter);
      site.UnitOfSpeed = FindUnitOrDefault(UnitOfSpeedInfo.FindUnitById, settings.UnitOfSpeedId, UnitOfSpeedInfo.KilometersPerHour);
      site.UnitOfTemperature = FindUnitOrDefault(UnitOfTemperatureInfo.FindUnitById, settings.UnitOfTemperatureId, UnitOfTemperatureInfo.Celsius);
      site.UnitOfPressure = FindUnitOrDefault(UnitOfPressureInfo.FindUnitById, settings.UnitOfPressureId, UnitOfPressureInfo.KiloPascal);
      site.UnitOfProduction = FindUnitOrDefault(UnitOfProductionInfo.FindUnitById, settings.UnitOfProductionId, UnitOfProductionInfo.Mass);
    }

    /// <summary>
    /// The repository is called with the stored id; a null result yields the given default and
    /// writes a trace warning.
    /// </summary>
    private T FindUnitOrDefault<T> (Func<string, T> repository, string unitId, T defaultUnit)
    {
      var unit = repository(unitId);
      if (unit != null)
        return unit;
      System.Diagnostics.Trace.TraceWarning("Failed to find unit with id: {0}, using default unit: {1}", unitId, defaultUnit);
      return defaultUnit;
    }

    /// <summary>
    /// Sets each unit's back-reference to its owning site.
    /// </summary>
    private void UpdateSiteReferences(Site site)
    {
      foreach (var unit in site.Units)
        unit.Site = site;
    }

    private Site CreateDefaultSite()
    {
      return new Site { Name = "Unnamed", TimeZone = TimeZoneInfo.Local };
    }

    private void UpdateSites()
    {
      // ToList takes a snapshot so the collection can be changed while looping. Sites no longer
      // named by the service are removed first.
      foreach (var site in _root.Sites.Where(s => 
        !_sitesService.SiteNames.Any(n => n == s.Name))
        .ToList())
        _root.Sites.Remove(site);
      // Only names with no existing site get a new Site and a settings load; existing sites keep
      // their objects.
      foreach (var siteName in _sitesService.SiteNames.Where(n => 
        !_root.Sites.Any(s => s.Name == n))
        .ToList())
      {
        var site = new Site { Name = siteName };
        UpdateSiteSettings(site);
        UpdateSiteReferences(site);
        _root.Sites.Add(site);
      }
    }

    /// <summary>
    /// Prefers the saved active name, then the first site, then an unnamed default site that is not
    /// added to Sites.
    /// </summary>
    private void UpdateActiveSite()
    {
      var activeSiteName = Properties.Settings.Default.ActiveSiteName;
      var firstSite = _root.Sites.FirstOrDefault(s => s.Name == activeSiteName);
      if (firstSite != null)
      {
        ActivateSite(firstSite);
        return;
      }
      if (_root.Sites.Any())
      {
        ActivateSite(_root.Sites.First());
        return;
      }
      ActivateSite(CreateDefaultSite());
    }

    public void Start()
    {
      UpdateSites();
      UpdateActiveSite();
    }

    void _sitesService_SiteNamesChanged(object sender, EventArgs e)
    {
      UpdateSites();
      UpdateActiveSite();
    }

    void _sitesService_FileChanged(object sender, FileChangedEventArgs e)
    {
      if (System.IO.Path.GetFileName(e.FileName) == SettingsFileName)
      {
        // A settings change for a site not in Sites is ignored.
        var site = _root.Sites.FirstOrDefault(s => s.Name == e.SiteName);
        if (site != null)
          UpdateSiteSettings(site);
      }
    }

    private void HandleActivate(ActivateEventArgs e)
    {
      var siteName = e.Entity as string;
      if (siteName != null)
      {
        // A string such as the site prefix followed by "North" is resolved to the site named
        // "North" and re-published as a Site, which this handler then receives and activates.
        // Strings that don't match a site fall through and are ignored, since they aren't a Site.
        if (siteName.StartsWith(ActivationStringPrefixes.Site))
        {
          siteName = siteName.Substring(ActivationStringPrefixes.Site.Length);
          var site = _root.Sites.FirstOrDefault(s => s.Name == siteName);
          if (site != null)
          {
            _eventAggregator.GetEvent<ActivateEvent>().Publish(new ActivateEventArgs { Entity = site, Sender = this });
            return;
          }
        }
      }
      var activatedSite = e.Entity as Site;
      if (activatedSite != null)
      {
        ActivateSite(activatedSite);
      }
    }

    private void HandleIdentifyLocation(IdentifyEntityEventArgs e)
    {
      // Matching is a case-insensitive substring test, so an empty identifier matches every site
      // and every unit of the active site.
      foreach (var site in _root.Sites.Where(s => s.Name.IndexOf(e.Identifier, StringComparison.OrdinalIgnoreCase) >= 0))
        e.IdentifiedEntities.Add(new IdentifiedEntity { Description = "Site: " + site.Name, Entity = site });
      foreach (var unit in _root.ActiveSite.Units.Where(s => s.Name.IndexOf(e.Identifier, StringComparison.OrdinalIgnoreCase) >= 0))
        e.IdentifiedEntities.Add(new IdentifiedEntity { Description = "Unit: " + unit.Name, Entity = unit });
    }
  }
}
