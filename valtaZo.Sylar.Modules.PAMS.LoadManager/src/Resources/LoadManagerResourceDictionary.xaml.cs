/*
 * Loads this dictionary's XAML, then starts the DisplayTimeViewModel resource it declares;
 * InitializeComponent must come first, or that resource is missing.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Resources
{
  public partial class LoadManagerResourceDictionary : ResourceDictionary
  {
    #region Construction and Destruction

    public LoadManagerResourceDictionary()
    {
      InitializeComponent();
      (this["DisplayTimeViewModel"] as valtaZo.Sylar.Common.DisplayTimeViewModel).ViewLoaded();
    }

    #endregion
  }
}
