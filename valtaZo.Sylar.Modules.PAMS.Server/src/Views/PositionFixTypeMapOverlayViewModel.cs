/*
 * Gives the fix-type overlay the server's position history and its per-map settings. ViewLoaded
 * stores the map, fetches settings for it from the settings service, and increments the
 * position-history reference counter with this instance. ViewUnloaded decrements it, so each load
 * must be matched by one unload to keep the count balanced.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
  internal class PositionFixTypeMapOverlayViewModel : UnitsViewModel
  {
    #region Implementation

    private readonly IEventAggregator _eventAggregator;
    private readonly ServerRoot _serverRoot;
    private IMapOverlaySettingsService _mapOverlaySettingsService;
    private PositionFixTypeMapOverlaySettings _settings;
    private Map _map;
    #endregion

    public PositionFixTypeMapOverlayViewModel(IEventAggregator eventAggregator, IMapOverlaySettingsService mapOverlaySettingsService, Root root, ServerRoot serverRoot) : base(root)
    {
      _eventAggregator = eventAggregator;
      _mapOverlaySettingsService = mapOverlaySettingsService;
      _serverRoot = serverRoot;
    }

    private void RegisterEventHandlers()
    {
    }

    private void UnregisterEventHandlers()
    {
    }

    public void ViewLoaded(Map context)
    {
      base.ViewLoaded();
      _map = context;
      // Settings are looked up per map instance. The setter raises PropertyChanged even when the
      // same object is assigned again.
      Settings = _mapOverlaySettingsService.GetSettings<PositionFixTypeMapOverlaySettings>(context);
      RegisterEventHandlers();
      // Keeps the position-history counter above zero while this overlay is loaded; the
      // measure-area views read that counter.
      _serverRoot.PositionHistoryReferenceCounter.Increment(this);
    }

    public override void ViewUnloaded()
    {
      base.ViewUnloaded();
      UnregisterEventHandlers();
      _serverRoot.PositionHistoryReferenceCounter.Decrement(this);
    }

    public ObservableCollection<GpsPosition> Positions
    {
      get { return _serverRoot.PositionHistory; }
    }

    public PositionFixTypeMapOverlaySettings Settings
    {
      get { return _settings; }
      set
      {
        _settings = value;
        RaisePropertyChanged("Settings");
      }
    }
  }
}
