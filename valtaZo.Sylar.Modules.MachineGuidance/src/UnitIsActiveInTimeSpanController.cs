/*
 * Keeps each unit's IsActiveInTimeSpan flag in step with the model's devices while the program
 * shows past time. Start must be called once. It subscribes to device changes and to the update
 * event, then flags a unit for every named device, creating units the active site lacks. A device
 * change clears all flags and publishes the update event. The handler then flags either every
 * named device's unit or, when the event carries a unit, only that unit if a device of the same
 * name exists.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System.Linq;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  internal class UnitIsActiveInTimeSpanController
  {
    private readonly Model _model;
    private readonly IEventAggregator _eventAggregator;

    public UnitIsActiveInTimeSpanController(Model model, IEventAggregator eventAggregator)
    {
      _model = model;
      _eventAggregator = eventAggregator;
    }

    private void RegisterEventHandlers()
    {
      _model.DevicesEntitiesChanged += ServerRoot_DevicesEntitiesChanged;
      _eventAggregator.GetEvent<UpdateUnitIsActiveInTimeSpanEventEvent>().Subscribe(HandleUpdateUnitIsActiveInTimeSpanEvent, true);
    }

    private void ServerRoot_DevicesEntitiesChanged(object sender, EntitiesChangedEventArgs e)
    {
      // Flags are cleared in every time mode, but only past mode sets them again, so in other
      // modes they all stay false after a change.
      foreach (var unit in Root.Instance.ActiveSite.Units)
        unit.IsActiveInTimeSpan = false;

      _eventAggregator.GetEvent<UpdateUnitIsActiveInTimeSpanEventEvent>().Publish(new UpdateUnitIsActiveInTimeSpanEventArgs { Sender = this });
    }

    private void HandleUpdateUnitIsActiveInTimeSpanEvent(UpdateUnitIsActiveInTimeSpanEventArgs e)
    {
      if (Root.Instance.TimeMode == TimeMode.Past)
      {
        if (e.Unit != null)
        {
          if (_model.Devices.Any(r => r.Name == e.Unit.Name))
            e.Unit.IsActiveInTimeSpan = true;
        }
        else
        {
          foreach (var device in _model.Devices.Where(r => !string.IsNullOrEmpty(r.Name)))
          {
            var unit = Root.Instance.ActiveSite.FindUnitOrCreateNew(device.Name, () => new Unit());
            unit.IsActiveInTimeSpan = true;
          }
        }
      }
    }

    public void Start()
    {
      RegisterEventHandlers();
      if (Root.Instance.TimeMode == TimeMode.Past)
      {
        foreach (var device in _model.Devices.Where(e => !string.IsNullOrEmpty(e.Name)))
        {
          var unit = Root.Instance.ActiveSite.FindUnitOrCreateNew(device.Name, () => new Unit());
          unit.IsActiveInTimeSpan = true;
        }
      }
    }
  }
}
