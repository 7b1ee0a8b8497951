/*
 * Forwards the control's Loaded and Unloaded events to the injected
 * PositionHistoryMeasureAreaResultView, which is also its DataContext, so area events are handled
 * only while the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
  public partial class PositionHistoryMeasureAreaView : UserControl
  {
    public PositionHistoryMeasureAreaView()
    {
      this.InitializeComponent();
      Loaded += LoadCycleHistoryMeasurementResultView_Loaded;
      Unloaded += LoadCycleHistoryMeasurementResultView_Unloaded;
    }

    void LoadCycleHistoryMeasurementResultView_Loaded(object sender, RoutedEventArgs e)
    {
      Model.ViewLoaded();
    }

    void LoadCycleHistoryMeasurementResultView_Unloaded(object sender, RoutedEventArgs e)
    {
      Model.ViewUnloaded();
    }

    /// <summary>
    /// Unity fills this. The getter returns null if DataContext holds another type.
    /// </summary>
    [Dependency]
    public PositionHistoryMeasureAreaResultView Model
    {
      get { return this.DataContext as PositionHistoryMeasureAreaResultView; }
      set { this.DataContext = value; }
    }
  }
}
