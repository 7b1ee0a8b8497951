/*
 * A device rule that chooses either one material or a catch-all for all waste or all product, plus
 * a geofence. Choosing a material clears both flags, and setting either flag true clears Material.
 * The flags do not clear each other, so both may be true at once.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class MaterialDestinationRule : DeviceRuleBase  {
    #region Overrides
    /// <summary>
    /// Copies through the setters, so the target raises notifications and the material and flag
    /// rules run again; Material goes first, so flags copied after it still win.
    /// </summary>
    public override void CopyTo(object target) {
      (target as MaterialDestinationRule).Material = _material;
      (target as MaterialDestinationRule).AllWaste = _allWaste;
      (target as MaterialDestinationRule).AllProduct = _allProduct;
      (target as MaterialDestinationRule).Geofence = _geofence;

      base.CopyTo(target);
    }

    #endregion

    #region Properties
    public Material Material {
      get { return _material; }
      set {
        if (value != _material) {
          _material = value;
          if (value != null) {
            // Example: with AllWaste true, assigning a material sets AllWaste false, which raises
            // AllWaste before Material.
            AllWaste = AllProduct = false;
          }
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Material"));
        }
      }
    }

    public bool AllWaste {
      get { return _allWaste; }
      set {
        if (value != _allWaste) {
          _allWaste = value;
          if (value == true) Material = null;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AllWaste"));
        }
      }
    }

    public bool AllProduct {
      get { return _allProduct; }
      set {
        if (value != _allProduct) {
          _allProduct = value;
          if (value == true) Material = null;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AllProduct"));
        }
      }
    }

    public Geofence Geofence {
      get { return _geofence; }
      set {
        if (value != _geofence) {
          _geofence = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Geofence"));
        }
      }
    }
    #endregion

    #region Locals
    private Material _material;
    private bool _allWaste;
    private bool _allProduct;
    private Geofence _geofence;
    #endregion
  }
}
