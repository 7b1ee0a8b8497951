/*
 * Computes the mean number of loader passes per truck load cycle from the device data held by the
 * base class. The value is recomputed whenever load cycles change, the replay time moves or the
 * time mode switches. ViewLoaded calculates once and then subscribes to those three events, and
 * ViewUnloaded removes the same handlers, so the two calls must be paired.
 */
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
  public class AverageLoadPassesCardViewModel : DeviceContextViewModel
  {
    ServerRoot _serverRoot;
    Root _root;
    private double _passesPerTruck;

    public AverageLoadPassesCardViewModel(ServerRoot serverRoot, Root root)
      : base(serverRoot)
    {
      _serverRoot = serverRoot;
      _root = root;
    }

    public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> device)
    {
      base.ViewLoaded(device);

      CalculatePassesPerTruck();

      _serverRoot.LoadCycleEntitiesChanged += new EntitiesChangedEventHandler<TruckLoadCycle>(ServerRoot_LoadCycleEntitiesChanged);
      _root.ReplayTimeChanged += new EventHandler(Root_ReplayTimeChanged);
      _root.TimeModeChanged += new EventHandler(Root_TimeModeChanged);
    }

    public override void ViewUnloaded()
    {
      base.ViewUnloaded();

      // Removing with a new delegate instance works because delegates compare equal when they
      // share the same target and method.
      _serverRoot.LoadCycleEntitiesChanged -= new EntitiesChangedEventHandler<TruckLoadCycle>(ServerRoot_LoadCycleEntitiesChanged);
      _root.ReplayTimeChanged -= new EventHandler(Root_ReplayTimeChanged);
      _root.TimeModeChanged -= new EventHandler(Root_TimeModeChanged);
    }

    private void Root_ReplayTimeChanged(object sender, EventArgs e)
    {
      CalculatePassesPerTruck();
    }

    private void Root_TimeModeChanged(object sender, EventArgs e)
    {
      CalculatePassesPerTruck();
    }

    private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
    {
      // On Clear the value is zeroed first, because the recalculation below returns early and
      // leaves it unchanged when Data is null.
      if (e.Action == EntitiesChangedAction.Clear)
        PassesPerTruck = 0;

      CalculatePassesPerTruck();
    }

    private void CalculatePassesPerTruck()
    {
      Func<TruckLoadCycle, bool> dateControlFilter = lc => true;

      if (Data == null)
        return;

      // In Past mode only cycles loaded strictly before the replay time count; any other mode
      // counts every cycle.
      if (_root.TimeMode == TimeMode.Past)
      {
        dateControlFilter = lc => lc.UtcLoad < _root.UtcReplayTime;
      }

      int truckCount = Data.LoaderLoadCycles.Values.Where(dateControlFilter).Count();
      // A cycle with no pass count adds zero passes but still counts as a truck. For example,
      // passes of 3, 5 and null give 8 / 3 ≈ 2.67.
      int passCount = Data.LoaderLoadCycles.Values.Where(dateControlFilter).Sum(lc => lc.LoaderPasses.GetValueOrDefault());

      // With no matching cycles the result is 0 instead of a division by zero.
      if (truckCount == 0)
      {
        PassesPerTruck = 0;
        return;
      }

      PassesPerTruck = Convert.ToDouble(passCount) / Convert.ToDouble(truckCount);
    }

    #region Public Properties
    public double PassesPerTruck
    {
      get { return _passesPerTruck; }
      set
      {
        if (value != _passesPerTruck)
        {
          _passesPerTruck = value;
          RaisePropertyChanged("PassesPerTruck");
        }
      }
    }
    #endregion
  }
}
