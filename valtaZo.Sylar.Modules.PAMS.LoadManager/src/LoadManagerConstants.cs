/*
 * Holds string names for the load manager's tabs, resources and region, plus a view model that
 * sums the load cycles of the current unit acting as loader. The view model listens to time mode
 * changes, replay time changes, the load cycle collection and each cycle, and each of these events
 * schedules a recount on the UI dispatcher. The totals cover enabled cycles whose start is not
 * after the maximum display time. ViewLoaded subscribes and takes a load cycle reference;
 * ViewUnloaded releases both.
 */
using System;
using System.Linq;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.LoadManager.Resources;
using valtaZo.Sylar.Modules.PAMS.LoadManager.Views;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  public static class LoadManagerConstants
  {
    public static string LoadCycleHistoryTabName = "Load cycles";
  }
}
namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  public static class ResourceKeys
  {
    public static string LoadCycleBorderBrushKey = "LoadCycleBorderBrushKey";
    public static string LoadCycleDefaultBrushKey = "LoadCycleDefaultBrushKey";
    public static string LoadGeometryKey = "ResourceKeysLoadGeometryKey";
    public static string DumpGeometryKey = "ResourceKeysDumpGeometryKey";
    public static string LoadCycleContextMenuKey = "LoadManagerLoadCycleContextMenu";
    public static string LoadCycleToolTipKey = "LoadCycleToolTip";
    public static string ErrorMarkerTypeFaceKey = "LoadManagerErrorMarkerTypeFace";
    public static string ErrorMarkerBrushKey = "LoadManagerErrorMarkerBrush";
  }
}
namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  public static class LoadManagerRegionNames
  {
    public static readonly string CircuitsNavigatorUnitHeadingRegion = "LoadManager_CirtuitsNavigatorUnitHeading";
  }
}
namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  public class LoaderLoadCyclesUnitTimelineSummaryViewModel : UnitContextViewModel
  {
    private readonly Microsoft.Practices.Prism.Events.IEventAggregator _eventAggregator;
    /// <summary>
    /// True while a recount is queued on the dispatcher, so a burst of change events produces a
    /// single recount.
    /// </summary>
    private bool _isUpdateDispatched;
    
    
    public LoaderLoadCyclesUnitTimelineSummaryViewModel(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
    {
      _eventAggregator = eventAggregator;
    }
    
    private void RegisterEventHandlers()
    {
      // Replay time matters only in Past mode, so it is subscribed here only in that mode.
      // Instance_TimeModeChanged adds or removes the handler as the mode changes.
      Root.Instance.TimeModeChanged += new System.EventHandler(Instance_TimeModeChanged);
      if ((Root.Instance.TimeMode == TimeMode.Past))
      {
        Root.Instance.ReplayTimeChanged += new System.EventHandler(Instance_DisplayTimeChanged);
      }
      ServerRoot.Instance.TruckLoadCycles.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(LoadCycles_CollectionChanged);
      foreach (TruckLoadCycle loadCycle in ServerRoot.Instance.TruckLoadCycles)
      {
        loadCycle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(loadCycle_PropertyChanged);
      }
    }
    private void UnregisterEventHandlers()
    {
      // Removing with a new delegate works because delegates with the same target and method
      // compare equal.
      Root.Instance.TimeModeChanged -= new System.EventHandler(Instance_TimeModeChanged);
      if ((Root.Instance.TimeMode == TimeMode.Past))
      {
        Root.Instance.ReplayTimeChanged -= new System.EventHandler(Instance_DisplayTimeChanged);
      }
      ServerRoot.Instance.TruckLoadCycles.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(LoadCycles_CollectionChanged);
      foreach (TruckLoadCycle loadCycle in ServerRoot.Instance.TruckLoadCycles)
      {
        loadCycle.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(loadCycle_PropertyChanged);
      }
    }
    private void DoUpdate()
    {
      if ((Unit != null))
      {
        this.Count = 0;
        this.ErrorCount = 0;
        this.TotalTonnage = 0;
        this.TotalBcm = 0;
        foreach (TruckLoadCycle loadCycle in ServerRoot.Instance.TruckLoadCycles)
        {
          // Only enabled cycles whose loader belongs to this unit are counted.
          if (((loadCycle.Loader != null) 
                && ((loadCycle.Loader.Unit == Unit) 
                && (loadCycle.IsEnabled == true))))
          {
            // Uses the load time, else the start time, else DateTime.MinValue, so a cycle with
            // neither time always passes the display time check.
            DateTime effectiveStartTime = ((loadCycle.UtcLoad != null) ? loadCycle.UtcLoad.Value : ((loadCycle.UtcStart != null) ? loadCycle.UtcStart : DateTime.MinValue).Value);
            if ((effectiveStartTime <= Root.Instance.MaximumUtcDisplayTime))
            {
              this.Count = (this.Count + 1);
              if ((string.IsNullOrEmpty(loadCycle.Error) == false))
              {
                this.ErrorCount = (this.ErrorCount + 1);
              }
              this.TotalTonnage = (this.TotalTonnage + (loadCycle.Tonnage ?? 0));
              if (((loadCycle.Material != null) 
                    && (loadCycle.Material.Density > 0)))
              {
                // Bank cubic metres are tonnes divided by density. For example, 120 t of material
                // at density 2.4 adds 50. A cycle with no material, or with zero density, adds
                // tonnage but no volume.
                this.TotalBcm = (this.TotalBcm + ((loadCycle.Tonnage ?? 0) / loadCycle.Material.Density));
              }
            }
          }
        }
        // Share of counted cycles without an error, ranging from 0 to 1. For example, 8 cycles
        // with 2 errors gives 0.75. With no cycles the value is 1.
        DataQuality = (Count > 0) ? (((double)(Count) - (double)(ErrorCount)) / (double)(Count)) : 1;
      }
      else
      {
        this.Count = 0;
        this.ErrorCount = 0;
        this.TotalTonnage = 0;
        this.TotalBcm = 0;
        this.DataQuality = 1;
      }
      // An empty property name tells bindings that every property changed. This is needed because
      // the totals are auto-properties that raise no notifications themselves.
      this.RaisePropertyChanged(string.Empty);
    }
    private void Update()
    {
      if ((_isUpdateDispatched == false))
      {
        _isUpdateDispatched = true;
        // Background priority runs the recount after any input and rendering work already queued
        // on the UI thread.
        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
         {
           // The flag is cleared before recounting, so a change that arrives during or after this
           // recount queues another one.
           _isUpdateDispatched = false;
           DoUpdate();
         }), System.Windows.Threading.DispatcherPriority.Background);
      }
    }
    protected override void OnUnitChanged()
    {
      base.OnUnitChanged();
      Update();
    }
    public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
    {
      base.ViewLoaded(context);
      RegisterEventHandlers();
      // This instance is passed to the counter, and ViewUnloaded decrements it with the same
      // instance.
      ServerRoot.Instance.LoadCycleReferenceCounter.Increment(this);
    }
    public override void ViewUnloaded()
    {
      base.ViewUnloaded();
      ServerRoot.Instance.LoadCycleReferenceCounter.Decrement(this);
      UnregisterEventHandlers();
    }
    private void Instance_TimeModeChanged(object sender, EventArgs e)
    {
      if ((Root.Instance.TimeMode == TimeMode.Past))
      {
        Root.Instance.ReplayTimeChanged += new System.EventHandler(Instance_DisplayTimeChanged);
      }
      else
      {
        Root.Instance.ReplayTimeChanged -= new System.EventHandler(Instance_DisplayTimeChanged);
      }
      Update();
    }
    private void Instance_DisplayTimeChanged(object sender, EventArgs e)
    {
      if ((Root.Instance.TimeMode != TimeMode.Present))
      {
        Update();
      }
    }
    private void LoadCycles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Keeps the per-cycle subscriptions in step with the collection: removed cycles lose the
      // handler, added cycles gain it, and then the totals are recounted.
      if ((e.OldItems != null))
      {
        foreach (TruckLoadCycle loadCycle in e.OldItems.Cast<TruckLoadCycle>())
        {
          loadCycle.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(loadCycle_PropertyChanged);
        }
      }
      if ((e.NewItems != null))
      {
        foreach (TruckLoadCycle loadCycle in e.NewItems.Cast<TruckLoadCycle>())
        {
          loadCycle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(loadCycle_PropertyChanged);
        }
      }
      Update();
    }
    private void loadCycle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      Update();
    }

    // Properties
    public int Count { get; private set; }
    public int ErrorCount { get; private set; }
    public double TotalTonnage { get; private set; }
    public double TotalBcm { get; private set; }
    public double DataQuality { get; private set; }
  }
}
