/*
 * State is a read-only view of ItemId cast to UtilisationState; change it through ItemId, which
 * raises State too.
 */
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class UtilisationRecord : TimedStatusRecord {
    #region Overrides
    protected override void OnItemIdChanged() {
      OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("State"));
    }
    #endregion

    #region Properties
    public UtilisationState State { get { return (UtilisationState)ItemId; } }
    #endregion
  }
}
