/*
 * Pairs a footprint with a geometry. Each setter raises PropertyChanged only on a real change,
 * judged by the != operator of its type. CopyTo assigns through the target's setters, so
 * notifications fire there before the base copy runs.
 */
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class SpatialModel : ListEntityBase {
    #region Overrides

    public override void CopyTo(object target) {
      (target as SpatialModel).Footprint = Footprint;
      (target as SpatialModel).Geometry = Geometry;
      base.CopyTo(target);
    }
    #endregion
    #region Properties

    public Footprint Footprint {
      get { return _foorprint; }
      set {
        if (value != _foorprint) {
          _foorprint = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Footprint"));
        }
      }
    }

    public Geometry Geometry {
      get { return _geometry; }
      set {
        if (value != _geometry) {
          _geometry = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Geometry"));
        }
      }
    }
    #endregion

    #region Locals
    private Footprint _foorprint;
    private Geometry _geometry;
    #endregion
  }
}
