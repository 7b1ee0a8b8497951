namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
  #region Namespaces
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using valtaZo.Sylar.Infrastructure;
  #endregion // Namespaces

  /// <summary>
  /// Represents a card providing the average loader pass weight for loader load cycles.
  /// </summary>
  public class AveragePassWeightCardViewModel : DeviceContextViewModel
  {
    #region Class Fields
    private ServerRoot _serverRoot;
    private Root _root;

    private double _averagePassWeight;
    #endregion // Class Fields

    #region Constructor & Init
    /// <summary>
    /// Initializes a new instance of the AveragePassWeightCardViewModel
    /// </summary>
    /// <param name="serverRoot"></param>
    /// <param name="root"></param>
    public AveragePassWeightCardViewModel(ServerRoot serverRoot, Root root)
      : base(serverRoot)
    {
      _serverRoot = serverRoot;
      _root = root;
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

      this.UpdateAveragePassWeight();

      _serverRoot.LoaderLoadCycleEntitiesChanged += new EntitiesChangedEventHandler<LoaderLoadCycle>(ServerRoot_LoadCycleEntitiesChanged);
      _root.ReplayTimeChanged += new EventHandler(Root_ReplayTimeChanged);
      _root.TimeModeChanged += new EventHandler(Root_TimeModeChanged);
    }

    /// <summary>
    /// OnViewUnloaded hook to handle event registrations and UI release
    /// </summary>
    public override void ViewUnloaded()
    {
      base.ViewUnloaded();

      _serverRoot.LoaderLoadCycleEntitiesChanged -= new EntitiesChangedEventHandler<LoaderLoadCycle>(ServerRoot_LoadCycleEntitiesChanged);
      _root.ReplayTimeChanged -= new EventHandler(Root_ReplayTimeChanged);
      _root.TimeModeChanged -= new EventHandler(Root_TimeModeChanged);
    }
    #endregion // DeviceContextViewModel overrides

    #region Event Handlers
    /// <summary>
    /// Called when the load cycle entities have changed.
    /// </summary>
    /// <param name="sender">The event arguments' sender</param>
    /// <param name="e">The event arguments</param>
    private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<LoaderLoadCycle> e)
    {
      if (e.Action == EntitiesChangedAction.Clear)
        this.AveragePassWeight = 0.0;

      this.UpdateAveragePassWeight();
    }

    /// <summary>
    /// Called when the root's time mode has been modified.
    /// </summary>
    /// <param name="sender">The event arguments' sender</param>
    /// <param name="e">The event arguments</param>
    private void Root_TimeModeChanged(object sender, EventArgs e)
    {
      this.UpdateAveragePassWeight();
    }

    /// <summary>
    /// Called when the root's replay time has been changed.
    /// </summary>
    /// <param name="sender">The event arguments' sender</param>
    /// <param name="e">The event arguments</param>
    private void Root_ReplayTimeChanged(object sender, EventArgs e)
    {
      this.UpdateAveragePassWeight();
    }

    /// <summary>
    /// Performs an update of the average pass weight.
    /// </summary>
    private void UpdateAveragePassWeight()
    {
      if (this.Data != null)
      {
        // Get the load cycles currently recorded. Take into account replay timeline if applicable
        IEnumerable<LoaderLoadCycle> loaderLoadCycles = null;
        if (_root.TimeMode != TimeMode.Present)
          loaderLoadCycles = this.Data.LoaderGenLoadCycles.Values.Where(lc => (lc.UtcEnd ?? DateTime.MaxValue) < _root.UtcReplayTime);
        else
          loaderLoadCycles = this.Data.LoaderGenLoadCycles.Values;

        // Compute the statistics
        int passCount = loaderLoadCycles.Sum(lc => lc.LoaderLoadPasses.Count);
        double passesWeight = loaderLoadCycles.Sum(lc => lc.LoaderLoadPasses.Sum(llp => llp.Tonnage.GetValueOrDefault()));

        // The display the average pass weight
        this.AveragePassWeight = (passCount == 0) ? 0.0 : passesWeight / passCount;
        RaisePropertyChanged("HasLoaderLoadCycles");
      }
    }
    #endregion // Event Handlers

    #region Public Properties
    /// <summary>
    /// The average loader pass weight.
    /// </summary>
    public double AveragePassWeight
    {
      get
      {
        return this._averagePassWeight;
      }
      set
      {
        if (value != this._averagePassWeight)
        {
          this._averagePassWeight = value;
          RaisePropertyChanged("AveragePassWeight");
        }
      }
    }

    /// <summary>
    /// Gets a flag indicating whether or not a device exists and has associated load cycles.
    /// </summary>
    public bool HasLoaderLoadCycles
    {
      get
      {
        return (this.Data != null) && (this.Data.LoaderGenLoadCycles.Count > 0);
      }
    }
    #endregion // Public Properties
  }
}
