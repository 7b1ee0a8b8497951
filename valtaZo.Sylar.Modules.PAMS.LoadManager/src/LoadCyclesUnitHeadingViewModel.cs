/*
 * Totals the load cycles of the current device context for a heading view, once for the loader
 * cycles and once for the truck cycles. The totals are count, tonnage, BCM, the latest cycle and
 * errors. While the view is loaded, time-mode changes, replay-time changes in past mode and
 * load-cycle entity changes from the server root all call Update. Update also runs when the device
 * changes. Update fills locals for each group and then assigns them to properties that raise
 * change notifications only when a value actually differs, so an unchanged recount stays silent.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  /// <summary>
  /// Exposes loader and truck totals for binding; the properties are written only by Update.
  /// </summary>
  public class LoadCyclesUnitHeadingViewModel : DeviceContextViewModel
  {
    #region Fields

    /// <summary>
    /// Held from the constructor but not read by any member of this class.
    /// </summary>
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Supplies the time mode, replay-time events and the latest display time used for filtering.
    /// </summary>
    private readonly Root _root;
    /// <summary>
    /// Supplies load-cycle change events and the reference counter that ViewLoaded and ViewUnloaded
    /// keep balanced.
    /// </summary>
    private readonly ServerRoot _serverRoot;

    private int _totalLoaderCount;
    private double _totalLoaderTonnage;
    private double _totalLoaderBcm;
    private TruckLoadCycle _lastLoaderLoadCycle;
    private int _totalLoaderErrorCount;
    private bool _loaderHasErrors;
    private int _totalTruckCount;
    private double _totalTruckTonnage;
    private double _totalTruckBCM;
    private TruckLoadCycle _lastTruckLoadCycle;
    private int _totalTruckErrorCount;
    private bool _truckHasErrors;

    #endregion

    #region Construction and Destruction

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadCyclesUnitHeadingViewModel"/> class.
    /// </summary>
    public LoadCyclesUnitHeadingViewModel(IEventAggregator eventAggregator, Root root, ServerRoot serverRoot)
                        : base(serverRoot)
    {
      _eventAggregator = eventAggregator;
      _root = root;
      _serverRoot = serverRoot;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Subscribes to events and registers this instance with the load-cycle counter; ViewUnloaded
    /// undoes both, so each load must be paired with one unload or handlers stay attached.
    /// </summary>
    public override void ViewLoaded(ObservableObject<object> context)
    {
      base.ViewLoaded(context);

      RegisterEventHandlers();

      _serverRoot.LoadCycleReferenceCounter.Increment(this);
    }

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			UnregisterEventHandlers();

			_serverRoot.LoadCycleReferenceCounter.Decrement(this);
		}

    /// <summary>
    /// A new device means new Data, so all totals are recomputed at once.
    /// </summary>
    protected override void OnDeviceChanged()
    {
      base.OnDeviceChanged();

      Update();
    }

    #region Events

    /// <summary>
    /// Subscribes without regard to the current mode; the replay-time handler filters by mode
    /// itself.
    /// </summary>
    private void RegisterEventHandlers()
    {
      _root.TimeModeChanged += Instance_TimeModeChanged;
      _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
      _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
    }

    private void UnregisterEventHandlers()
    {
      _root.TimeModeChanged -= Instance_TimeModeChanged;
      _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
      _serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
    }

    /// <summary>
    /// Replay-time moves only matter when viewing the past; in any other mode they are ignored.
    /// </summary>
    private void Instance_ReplayTimeChanged(object sender, EventArgs e)
    {
      if (_root.TimeMode == TimeMode.Past)
        Update();
    }

    /// <summary>
    /// Any mode switch can widen or narrow the visible cycles, so it always triggers a recount.
    /// </summary>
    private void Instance_TimeModeChanged(object sender, EventArgs e)
    {
      Update();
    }

    private void ServerRoot_LoadCycleEntitiesChanged(object s, EntitiesChangedEventArgs<TruckLoadCycle> e)
    {
      Update();
    }

    #endregion

    /// <summary>
    /// Outside present mode, a cycle counts only if its first known time is not later than the
    /// maximum display time. That time is UtcLoad, else UtcEnd, else UtcStart. A cycle with none of
    /// these falls back to DateTime.MinValue and therefore always counts. In present mode every
    /// cycle counts.
    /// </summary>
    private bool IsInTimeSpan(TruckLoadCycle loadCycle)
    {
      if (_root.TimeMode != TimeMode.Present)
        return (loadCycle.UtcLoad ?? loadCycle.UtcEnd ?? loadCycle.UtcStart ?? DateTime.MinValue) <= _root.MaximumUtcDisplayTime;

      return true;
    }

    /// <summary>
    /// Recounts both groups from scratch with the same rules; with no Data, every total resets to
    /// zero and both last-cycle properties become null.
    /// </summary>
    private void Update()
    {
      // Loader
      {
        var count = 0;
        double tonnage = 0;
        double bcm = 0;
        TruckLoadCycle lastLoadCycle = null;
        var errorCount = 0;
        var hasErrors = false;

        if (Data != null)
        {
          foreach (var loadCycle in Data.LoaderLoadCycles.Values)
          {
            if (loadCycle.IsEnabled && IsInTimeSpan(loadCycle))
            {
              ++count;
              // A missing tonnage adds 0 but the cycle is still counted.
              tonnage += loadCycle.Tonnage ?? 0;
              // BCM is tonnage divided by density; for example, 120 t at density 2.4 adds 50. A
              // cycle without a material, or with a density of 0 or less, adds tonnage but no BCM.
              if (loadCycle.Material != null && loadCycle.Material.Density > 0)
                bcm += (loadCycle.Tonnage ?? 0) / loadCycle.Material.Density;

              // The first eligible cycle is taken as a start. A later one replaces it only if its
              // UtcLoad is later. The lifted comparison is false when either UtcLoad is null, so a
              // cycle with no UtcLoad never replaces one.
              if (lastLoadCycle == null ||
                  (loadCycle.UtcLoad > lastLoadCycle.UtcLoad))
              {
                lastLoadCycle = loadCycle;
              }

              // Each enabled cycle in the span whose Error differs from the empty string adds one
              // error; hasErrors is simply true whenever errorCount ends above zero.
              if (loadCycle.Error != String.Empty)
              {
                ++errorCount;
                hasErrors = true;
              }
            }
          }
        }

        // Assigned only after the loop so bindings see one finished result instead of partial
        // sums.
        TotalLoaderCount = count;
        TotalLoaderTonnage = tonnage;
        TotalLoaderBcm = bcm;
        LastLoaderLoadCycle = lastLoadCycle;
        TotalLoaderErrorCount = errorCount;
        LoaderHasErrors = hasErrors;
      }

      // Truck
      {
        var count = 0;
        double tonnage = 0;
        double bcm = 0;
        TruckLoadCycle lastLoadCycle = null;
        var errorCount = 0;
        var hasErrors = false;

        if (Data != null)
        {
          // Same rules as the loader block, applied to the truck cycles.
          foreach (var loadCycle in Data.TruckLoadCycles.Values)
          {
            if (loadCycle.IsEnabled && IsInTimeSpan(loadCycle))
            {
              ++count;
              tonnage += loadCycle.Tonnage ?? 0;
              if (loadCycle.Material != null && loadCycle.Material.Density > 0)
                bcm += (loadCycle.Tonnage ?? 0) / loadCycle.Material.Density;

              if (lastLoadCycle == null ||
                  (loadCycle.UtcLoad > lastLoadCycle.UtcLoad))
              {
                lastLoadCycle = loadCycle;
              }

              if (loadCycle.Error != String.Empty)
              {
                ++errorCount;
                hasErrors = true;
              }
            }
          }
        }

        TotalTruckCount = count;
        TotalTruckTonnage = tonnage;
        TotalTruckBcm = bcm;
        LastTruckLoadCycle = lastLoadCycle;
        TotalTruckErrorCount = errorCount;
        TruckHasErrors = hasErrors;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each setter below compares with the stored value and raises PropertyChanged under its own
    /// name only on a change.
    /// </summary>
    public int TotalLoaderCount
    {
      get { return _totalLoaderCount; }
      set
      {
        if (value != _totalLoaderCount)
        {
          _totalLoaderCount = value;
          RaisePropertyChanged("TotalLoaderCount");
        }
      }
    }

    public double TotalLoaderTonnage
    {
      get { return _totalLoaderTonnage; }
      set
      {
        if (value != _totalLoaderTonnage)
        {
          _totalLoaderTonnage = value;
          RaisePropertyChanged("TotalLoaderTonnage");
        }
      }
    }

    public double TotalLoaderBcm
    {
      get { return _totalLoaderBcm; }
      set
      {
        if (value != _totalLoaderBcm)
        {
          _totalLoaderBcm = value;
          RaisePropertyChanged("TotalLoaderBcm");
        }
      }
    }

    public TruckLoadCycle LastLoaderLoadCycle
    {
      get { return _lastLoaderLoadCycle; }
      set
      {
        if (value != _lastLoaderLoadCycle)
        {
          _lastLoaderLoadCycle = value;
          RaisePropertyChanged("LastLoaderLoadCycle");
        }
      }
    }

    public int TotalLoaderErrorCount
    {
      get { return _totalLoaderErrorCount; }
      set
      {
        if (value != _totalLoaderErrorCount)
        {
          _totalLoaderErrorCount = value;
          RaisePropertyChanged("TotalLoaderErrorCount");
        }
      }
    }

    public bool LoaderHasErrors
    {
      get { return _loaderHasErrors; }
      set
      {
        if (value != _loaderHasErrors)
        {
          _loaderHasErrors = value;
          RaisePropertyChanged("LoaderHasErrors");
        }
      }
    }


    public int TotalTruckCount
    {
      get { return _totalTruckCount; }
      set
      {
        if (value != _totalTruckCount)
        {
          _totalTruckCount = value;
          RaisePropertyChanged("TotalTruckCount");
        }
      }
    }

    public double TotalTruckTonnage
    {
      get { return _totalTruckTonnage; }
      set
      {
        if (value != _totalTruckTonnage)
        {
          _totalTruckTonnage = value;
          RaisePropertyChanged("TotalTruckTonnage");
        }
      }
    }

    /// <summary>
    /// Backed by _totalTruckBCM but notifies under the property name TotalTruckBcm.
    /// </summary>
    public double TotalTruckBcm
    {
      get { return _totalTruckBCM; }
      set
      {
        if (value != _totalTruckBCM)
        {
          _totalTruckBCM = value;
          RaisePropertyChanged("TotalTruckBcm");
        }
      }
    }

    public TruckLoadCycle LastTruckLoadCycle
    {
      get { return _lastTruckLoadCycle; }
      set
      {
        if (value != _lastTruckLoadCycle)
        {
          _lastTruckLoadCycle = value;
          RaisePropertyChanged("LastTruckLoadCycle");
        }
      }
    }

    public int TotalTruckErrorCount
    {
      get { return _totalTruckErrorCount; }
      set
      {
        if (value != _totalTruckErrorCount)
        {
          _totalTruckErrorCount = value;
          RaisePropertyChanged("TotalTruckErrorCount");
        }
      }
    }

    public bool TruckHasErrors
    {
      get { return _truckHasErrors; }
      set
      {
        if (value != _truckHasErrors)
        {
          _truckHasErrors = value;
          RaisePropertyChanged("TruckHasErrors");
        }
      }
    }

    #endregion
  }
}
