/*
 * Counts the history positions inside an area measured on a map and averages their latency;
 * PositionHistoryMeasureAreaView uses it as its DataContext. Between ViewLoaded and ViewUnloaded
 * it listens to the position-history reference counter and to AreaEvent. Each area event
 * recomputes both results, and each counter change recomputes IsDataReferenced.
 */
using System;
using System.Linq;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
  public class PositionHistoryMeasureAreaResultView : NotificationObject
  {
    private readonly IEventAggregator _eventAggregator;
    private readonly ReferenceCounter _referenceCounter;
    private readonly Root _root;
    private readonly ServerRoot _serverRoot;
    private bool _isDataReferenced;
    private int _numberOfPositions;
    private double _averageLatency;

    public PositionHistoryMeasureAreaResultView(IEventAggregator eventAggregator, Root root, ServerRoot serverRoot)
    {
      _eventAggregator = eventAggregator;
      _referenceCounter = serverRoot.PositionHistoryReferenceCounter;
      _root = root;
      _serverRoot = serverRoot;
    }

    public void ViewLoaded()
    {
      RegisterEventHandlers();
      // Syncs the flag at once instead of waiting for the next counter change.
      IsDataReferenced = _referenceCounter.Count > 0;
    }

    public void ViewUnloaded()
    {
      UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
      _referenceCounter.CountChanged += _referenceCounter_CountChanged;
      _eventAggregator.GetEvent<AreaEvent>().Subscribe(HandleAreaEvent);
    }

    private void UnregisterEventHandlers()
    {
      _referenceCounter.CountChanged -= _referenceCounter_CountChanged;
      _eventAggregator.GetEvent<AreaEvent>().Unsubscribe(HandleAreaEvent);
    }

    private void _referenceCounter_CountChanged(object sender, EventArgs e)
    {
      IsDataReferenced = _referenceCounter.Count > 0;
    }

    private void HandleAreaEvent(AreaEventArgs e)
    {
      // Both results default to zero, so an area with no matching positions resets any earlier
      // result.
      int numberOfPositions = 0;
      double averageLatency = 0;

      // Note that the positions are filtered too based on their units.

      var positions = _serverRoot.PositionHistory.Where(ent =>
          (ent.Device.Unit != null && ent.Device.Unit.ShowRelatedData)
          && ent.UtcDate <= _root.MaximumUtcDisplayTime
          && ent.HasLocation(e.Map.Srs)
          && e.Area.Contains(ent.GetLocation(e.Map.Srs)));

      // Average throws on an empty sequence, so this guard is required. Any, Count and Average
      // each re-run the filter. Example: latencies of 0.2 s and 0.4 s give 2 positions and an
      // average of 0.3.
      if (positions.Any())
      {
        numberOfPositions = positions.Count();
        averageLatency = positions.Average(o => o.Latency.TotalSeconds);
      }
      
      NumberOfPositions = numberOfPositions;
      AverageLatency = averageLatency;
    }

    #region Presentation Model Properties

    public bool IsDataReferenced
    {
      get { return _isDataReferenced; }
      set
      {
        if (value != _isDataReferenced)
        {
          _isDataReferenced = value;
          RaisePropertyChanged("IsDataReferenced");
        }
      }
    }

    public int NumberOfPositions
    {
      get { return _numberOfPositions; }
      set
      {
        if (_numberOfPositions != value)
        {
          _numberOfPositions = value;
          RaisePropertyChanged("NumberOfPositions");
        }
      }
    }

    public double AverageLatency
    {
      get { return _averageLatency; }
      set
      {
        // Compares doubles exactly, so any difference at all raises a notification.
        if (_averageLatency != value)
        {
          _averageLatency = value;
          RaisePropertyChanged("AverageLatency");
        }
      }
    }

    #endregion

  }
}
