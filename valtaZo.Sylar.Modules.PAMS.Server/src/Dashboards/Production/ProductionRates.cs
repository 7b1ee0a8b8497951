/*
 * Keeps a rolling production-rate series for one device across the timeline window. Initialize
 * seeds a time-keyed series with placeholder points every three minutes over the timeline span.
 * UpdateProdRates then computes each point at or before the current UTC time as the tonnage or
 * volume loaded in the preceding interval, scaled to an hourly rate, and exposes those points
 * through ProdRates. SetDevice resolves the device data, SetTimelineState reseeds the points, and
 * SetInterval or Refresh clear and rebuild them.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
  public class ProductionRates : NotificationObject
  {
    #region Class fields
    private ServerRoot _serverRoot;
    private Root _root;
    private TimelineState _timelineState;
    private Device _device;
    private DeviceData _data;

    /// <summary>
    /// Starts at 100, and UpdateProdRates only ever raises it with Math.Max, so it is never lowered
    /// by smaller rates.
    /// </summary>
    private double _maxValue = 100;

    private TimeSeries<RollingProdRateViewModel> _prodRatesTimeSeries = new TimeSeries<RollingProdRateViewModel>();
    /// <summary>
    /// Keyed by each point's UtcTime; UpdateProdRates checks Contains so each point is added once.
    /// </summary>
    private IndexedObservableCollection<RollingProdRateViewModel, DateTime> _prodRates = new IndexedObservableCollection<RollingProdRateViewModel, DateTime>(en => en.UtcTime);

    /// <summary>
    /// Interval length in minutes, used both as the look-back window and as the divisor for the
    /// hourly rate.
    /// </summary>
    private int _prodRateInterval = Settings.Default.ProductionDashboardTimeInterval;
    #endregion

    #region Constructor & Init Method

    /// <summary>
    /// Constructs a ProductionRates object
    /// </summary>
    /// <param name="serverRoot"></param>
    /// <param name="root"></param>
    public ProductionRates(ServerRoot serverRoot, Root root)
    {
      _serverRoot = serverRoot;
      _root = root;

      _timelineState = new TimelineState();
    }

    public void Initialize()
    {
      if (!IsInitializedInTimeSpan())
      {
        // Points run from UtcStartTime in three-minute steps, excluding UtcEndTime. For example,
        // 09:00–09:10 gives 09:00, 09:03, 09:06 and 09:09, each with ProdRate -1 until
        // UpdateProdRates sets it.
        for (var time = TimelineState.UtcStartTime; time < TimelineState.UtcEndTime; time = time.AddMinutes(3))
        {
          if (!_prodRatesTimeSeries.Keys.Contains(time))
            _prodRatesTimeSeries.TryAdd(time, new RollingProdRateViewModel { UtcTime = time, ProdRate = -1 });
        }
      }
    }

    private bool IsInitializedInTimeSpan()
    {
      var keys = _prodRatesTimeSeries.Keys;
      if (keys.Count > 0)
      {
        var first = keys.First();
        var last = keys.Last();
        // True only when the first and last keys match the timeline bounds to the tick; an empty
        // series returns false.
        return (first.Ticks == TimelineState.UtcStartTime.Ticks) && (last.Ticks == TimelineState.UtcEndTime.Ticks);
      }

      return false;
    }
    #endregion

    #region Public methods

    public void SetDevice(Device device)
    {
      Device = device;
    }

    public void SetTimelineState(TimelineState timelineState)
    {
      TimelineState = timelineState;

      Initialize();
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the timeline state
    /// </summary>
    public TimelineState TimelineState
    {
      get { return _timelineState; }
      private set
      {
        if (value != _timelineState)
        {
          _timelineState = value;
          RaisePropertyChanged("TimelineState");
        }
      }
    }

    /// <summary>
    /// Gets all the RollingProdRateViewModels for the whole timeline range
    /// </summary>
    public ObservableCollection<RollingProdRateViewModel> ProdRates
    {
      get { return _prodRates; }
    }

    internal void SetInterval(int newInterval)
    {
      if (_prodRateInterval != newInterval)
      {
        _prodRateInterval = newInterval;
        // Every stored rate was computed with the old window, so all points are cleared and
        // rebuilt.
        ClearProdRates();
        UpdateProdRates();
      }
    }

    public Device Device
    {
      get { return _device; }
      private set
      {
        if (value != _device)
        {
          _device = value;
          OnDeviceChanged();
          RaisePropertyChanged("Device");
        }
      }

    }

    public DeviceData Data
    {
      get { return _data; }
      set
      {
        if (value != _data)
        {
          _data = value;
          RaisePropertyChanged("Data");
        }
      }
    }

    public double MaxValue
    {
      get { return _maxValue; }
      set
      {
        if (value != _maxValue)
        {
          _maxValue = value;
          RaisePropertyChanged("MaxValue");
        }
      }
    }

    public int ProdRateIntervalMinutes
    {
      get { return _prodRateInterval; }
    }
    #endregion

    #region Private methods

    internal void Refresh()
    {
      ClearProdRates();
      UpdateProdRates();
    }

    protected virtual void OnDeviceChanged()
    {
      if (this.Device != null)
      {
        this.Data = _serverRoot.GetDeviceData(this.Device);
      }
    }

    public void UpdateProdRates()
    {
      // A cleared series, such as after Refresh or SetInterval, is reseeded here before it is
      // enumerated.
      if (_prodRatesTimeSeries.Count == 0)
        Initialize();

      foreach (var time in _prodRatesTimeSeries)
      {
        // Points later than now keep their placeholder and stay out of ProdRates until the clock
        // passes them.
        if (time.Key <= DateTime.UtcNow)
        {
          var now = time.Key;
          // Each point covers the range from key minus interval up to, but not including, the key.
          // For example, a 15-minute interval at 10:00 sums loads from 09:45 to just before 10:00.
          var prevTime = time.Key.AddMinutes(-1 * _prodRateInterval);
          var prodRate = CalculateProdRate(prevTime, now);

          // MaxValue sees the raw rate, while the stored rate is floored at zero.
          MaxValue = Math.Max(MaxValue, prodRate);

          time.Value.ProdRate = Math.Max(prodRate, 0);

          if (!_prodRates.Contains(time.Value))
            ProdRates.Add(time.Value);
        }
      }

      RaisePropertyChanged( "ProdRates" );
    }

    private void UpdateDevice()
    {
      OnDeviceChanged();
    }

    private double CalculateProdRate(DateTime intervalStart, DateTime intervalEnd)
    {
      double volume = 0;
      if (this.Data == null) return 0;

      // Volume mode divides each enabled cycle's tonnage by its material density; cycles without a
      // material add 0, and a null sum becomes 0.
      if (_root.ActiveSite.UnitOfProduction.Id == UnitOfProductionInfo.Volume.Id)
      {
        volume = this.Data.LoaderLoadCycles.Values.Where(lc => lc.UtcLoad >= intervalStart &&
          lc.UtcLoad < intervalEnd && lc.IsEnabled).Sum(lc => ((lc.Material != null) ? (lc.Tonnage / lc.Material.Density) : 0)) ?? 0;
      }
      else
      {
        volume = this.Data.LoaderLoadCycles.Values.Where<TruckLoadCycle>(lc => lc.UtcLoad >= intervalStart &&
          lc.UtcLoad < intervalEnd && lc.IsEnabled).Sum(lc => lc.Tonnage) ?? 0;
      }

      // Scales to an hourly rate. For example, 300 over 15 minutes gives 300 / 0.25 = 1200.
      return (volume) / ((double)_prodRateInterval / 60);
    }
    #endregion

    #region Internal methods
    internal double GetLastProductionRate()
    {
      // Returns the rate of the last point added to ProdRates, or 0 when none have been computed.
      if (_prodRates.Count > 0)
        return _prodRates.Last().ProdRate;

      return 0;
    }

    internal double GetProdRateAtTime(DateTime dateTime)
    {
      int index;
      RollingProdRateViewModel item;
      // Uses the nearest point at or before dateTime, so a point not yet updated returns its
      // placeholder -1; a time before every point returns 0.
      if (_prodRatesTimeSeries.TryGetLastLessThanOrEqual(dateTime, out index, out item))
      {
        return item.ProdRate;
      }


      return 0;
    }

    public void ClearProdRates()
    {
      // Both stores are cleared together so that the next UpdateProdRates reseeds the series and
      // re-adds the points to the view collection.
      _prodRates.Clear();
      _prodRatesTimeSeries.Clear();
    }
    #endregion
  }
}
