/*
 * Counts the events that lie inside an area measured on a map, and reports whether the shared
 * events reference counter is above zero. Between ViewLoaded and ViewUnloaded it listens to that
 * counter and to AreaEvent from the event aggregator. Each area event recomputes NumberOfEvents
 * from the server's event list, and each counter change recomputes IsDataReferenced. Both
 * properties raise change notifications only when their value differs.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
  public class EventsMeasureAreaViewModel : NotificationObject
  {
    private readonly IEventAggregator _eventAggregator;
    private readonly ReferenceCounter _referenceCounter;
    private readonly Root _root;
    private readonly ServerRoot _serverRoot;
    private bool _isDataReferenced;
    private int _numberOfEvents;

    public EventsMeasureAreaViewModel(IEventAggregator eventAggregator, Root root, ServerRoot serverRoot)
    {
      _eventAggregator = eventAggregator;
      // The counter reference is read once here, and all later subscriptions go to this same
      // object.
      _referenceCounter = serverRoot.EventsReferenceCounter;
      _root = root;
      _serverRoot = serverRoot;
    }

    public void ViewLoaded()
    {
      RegisterEventHandlers();
      // Reads the count right away so the flag is correct before any CountChanged arrives.
      IsDataReferenced = _referenceCounter.Count > 0;
    }

    public void ViewUnloaded()
    {
      // Must pair with ViewLoaded; a second ViewLoaded without this call adds the CountChanged
      // handler twice.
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
      // Note that the events are filtered too based on their units.

      var events = _serverRoot.Events.Where(ent =>
          (ent.EventCodeInfo == null || ent.EventCodeInfo.ShowEvents)   // Note that this filtering is specific to PAMS events only.
          && (ent.Device.Unit != null && ent.Device.Unit.ShowRelatedData)
          && ent.UtcStart <= _root.MaximumUtcDisplayTime
          && ent.HasLocation(e.Map.Srs)
          && e.Area.Contains(ent.GetLocation(e.Map.Srs)));

      // An event counts only if all conditions hold. For example, an event with null EventCodeInfo
      // passes the first test, but it still drops out if its device has no unit, starts after
      // MaximumUtcDisplayTime, or has no location in the map's SRS.
      NumberOfEvents = events.Count();
    }

    #region Bindable Properties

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

    public int NumberOfEvents
    {
      get { return _numberOfEvents; }
      set
      {
        if (_numberOfEvents != value)
        {
          _numberOfEvents = value;
          RaisePropertyChanged("NumberOfEvents");
        }
      }
    }

    #endregion

  }
}
