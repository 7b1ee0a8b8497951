/*
 * Binds a timed status record to a typed entity. Setting Entity stores it, copies its Id into the
 * inherited ItemId and raises Entity. Any ItemId change also raises Entity through
 * OnItemIdChanged, though _entity itself is left as it was. The empty subclasses only fix the
 * entity type.
 */
using System.Diagnostics;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public abstract class EntityTimedStatusRecord<T> : TimedStatusRecord where T : EntityBase {
    #region Overrides
    public override void CopyTo(object target) {
      // The base copy runs first, so the Entity assignment below overwrites the copied ItemId with
      // the entity's Id whenever the entity is not null.
      base.CopyTo(target);
      (target as EntityTimedStatusRecord<T>).Entity = Entity;
    }

    protected override void OnItemIdChanged() {
      OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Entity"));
    }
    #endregion

    #region Properties

    public T Entity {
      get { return _entity; }
      set {
        if (value != _entity) {
          _entity = value;
          // A null entity leaves ItemId at its previous value.
          if (value != null)
            ItemId = (int)value.Id;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Entity"));
        }
      }
    }
    #endregion

    #region Locals
    private T _entity;
    #endregion
  }

  public class OperatorTimedStatusRecord : EntityTimedStatusRecord<Operator> { }
  public class ActivityTimedStatusRecord : EntityTimedStatusRecord<Activity> { }
  public class DelayTimedStatusRecord : EntityTimedStatusRecord<DelayCode> { }
  public class MaterialTimedStatusRecord : EntityTimedStatusRecord<Material> { }
  public class TimeInGeofenceTimedStatusRecord : EntityTimedStatusRecord<Geofence> { }
  public class CurrentPeerDeviceTimedStatusRecord : EntityTimedStatusRecord<Device> { }
}
