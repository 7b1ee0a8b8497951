/*
 * State is a typed view of ItemId: reading casts ItemId to ProductionState, writing stores the
 * int, and each ItemId change raises State.
 */
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class ProductionStateRecord : TimedStatusRecord {
    #region Overrides
    protected override void OnItemIdChanged() {
      OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("State"));
    }
    #endregion

    #region Properties
    public ProductionState State { get { return (ProductionState)ItemId; } set { ItemId = (int)value; } }
    #endregion
  }
}
