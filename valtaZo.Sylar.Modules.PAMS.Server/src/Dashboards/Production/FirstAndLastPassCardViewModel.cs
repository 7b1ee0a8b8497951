namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
  #region Namespaces
  using System;
  using System.Linq;

  using valtaZo.Sylar.Infrastructure;
  #endregion // Namespaces

  /// <summary>
  /// Represents a card detailing the first and last pass.
  /// </summary>
  public class FirstAndLastPassCardViewModel : DeviceContextViewModel
  {
    #region Class Fields
    private ServerRoot _serverRoot;
    private Root _root;

    private DateTime? _utcFirstPass;
    private DateTime? _utcLastPass;
    private ITimeSpanService _timeSpanService;
    #endregion // Class Fields

    #region Constructor & Init
    /// <summary>
    /// Initializes a new instance of the FirstAndLastPassCardViewModel
    /// </summary>
    /// <param name="serverRoot"></param>
    /// <param name="root"></param>
    public FirstAndLastPassCardViewModel(ServerRoot serverRoot, Root root, ITimeSpanService timeSpanService)
      : base(serverRoot)
    {
      _serverRoot = serverRoot;
      _root = root;
      _timeSpanService = timeSpanService;
    }
    #endregion // Constructor

    #region DeviceContextViewModel overrides
    /// <summary>
    /// OnViewLoaded hook to handle event registrations and UI initialization
    /// </summary>
    /// <param name="device">A MAF wrapped context</param>
    public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> device)
    {
      base.ViewLoaded(device);

      this.UpdateFirstPass();
      this.UpdateLastPass();

      _serverRoot.LoadCycleEntitiesChanged += new EntitiesChangedEventHandler<TruckLoadCycle>(ServerRoot_LoadCycleEntitiesChanged);
    }

    /// <summary>
    /// OnViewUnloaded hook to handle event registrations and UI release
    /// </summary>
    public override void ViewUnloaded()
    {
      base.ViewUnloaded();

      _serverRoot.LoadCycleEntitiesChanged -= new EntitiesChangedEventHandler<TruckLoadCycle>(ServerRoot_LoadCycleEntitiesChanged);
    }
    #endregion // DeviceContextViewModel overrides

    #region Event Handlers
    /// <summary>
    /// Called when the load cycle entities have changed.
    /// </summary>
    /// <param name="sender">The event arguments' sender</param>
    /// <param name="e">The event arguments</param>
    private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
    {
      // If the load cycles are cleared - then revert back to an unknown state
      if (e.Action == EntitiesChangedAction.Clear)
      {
        DateTime utcStartTime = _timeSpanService.TryGetUtcStartTime() ?? _timeSpanService.GetCurrentUtcDate();
        this.UtcFirstPass = utcStartTime;
        this.UtcLastPass = utcStartTime;
      }

      this.UpdateFirstPass();
      this.UpdateLastPass();
    }

    /// <summary>
    /// Computes and updates the time of the first pass.
    /// </summary>
    private void UpdateFirstPass()
    {
      if (this.Data == null) return;

      TruckLoadCycle firstLoadCycle = this.Data.LoaderLoadCycles.Values.Where(lc => lc.IsEnabled).FirstOrDefault();

      if (firstLoadCycle != null)
      {
        this.UtcFirstPass = firstLoadCycle.UtcLoad;
      }
      else
        this.UtcFirstPass = null;
    }

    /// <summary>
    /// Computes and updates the time of the last pass.
    /// </summary>
    private void UpdateLastPass()
    {
      if (this.Data == null) return;

      TruckLoadCycle firstLoadCycle = this.Data.LoaderLoadCycles.Values.Where(lc => lc.IsEnabled).LastOrDefault();

      if (firstLoadCycle != null)
      {
        this.UtcLastPass = firstLoadCycle.UtcLoad;
      }
      else
        this.UtcLastPass = null;
    }
    #endregion // Event Handlers

    #region Public Properties
    /// <summary>
    /// Gets the UTC time the first pass was recorded.
    /// </summary>
    public DateTime? UtcFirstPass
    {
      get
      {
        return _utcFirstPass;
      }
      set
      {
        _utcFirstPass = value;
        RaisePropertyChanged("UtcFirstPass");
      }
    }

    /// <summary>
    /// Gets the UTC time the last pass was recorded.
    /// </summary>
    public DateTime? UtcLastPass
    {
      get
      {
        return _utcLastPass;
      }
      set
      {
        _utcLastPass = value;
        RaisePropertyChanged("UtcLastPass");
      }
    }
    #endregion // Public Properties
  }
}
