/*
 * State is a typed view of ItemId as a PayloadState: reading casts, writing stores the int, and
 * ItemId changes raise State.
 */
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class WorkingStateRecord : TimedStatusRecord {
    #region Overrides
    protected override void OnItemIdChanged() {
      OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("State"));
    }
    #endregion

    #region Properties
    public PayloadState State { get { return (PayloadState)ItemId; } set { ItemId = (int)value; } }
    #endregion
  }
}
