/*
 * Hosts the average-passes card and forwards its lifecycle to the injected view model. On Loaded
 * it passes the region context to ViewLoaded, and on Unloaded it calls ViewUnloaded, so the
 * model's subscriptions last only while the control is loaded.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
  /// <summary>
  /// Interaction logic for AverageLoadPasses.xaml
  /// </summary>
  public partial class AverageLoadPasses : UserControl
  {
    /// <summary>
    /// Loaded and Unloaded both call into this value, so injection must set it before the control
    /// loads.
    /// </summary>
    [Dependency]
    public AverageLoadPassesCardViewModel Model
    {
      get { return DataContext as AverageLoadPassesCardViewModel; }
      set { DataContext = value; }
    }

    public AverageLoadPasses()
    {
      InitializeComponent();
      Loaded += AverageLoadPassesCardViewModel_Loaded;
      Unloaded += AverageLoadPassesCardViewModel_Unloaded;
    }

    private void AverageLoadPassesCardViewModel_Loaded(object sender, RoutedEventArgs e)
    {
      var context = RegionContext.GetObservableContext(this);
      Model.ViewLoaded(context);
    }

    private void AverageLoadPassesCardViewModel_Unloaded(object sender, RoutedEventArgs e)
    {
      Model.ViewUnloaded();
    }
  }
}
