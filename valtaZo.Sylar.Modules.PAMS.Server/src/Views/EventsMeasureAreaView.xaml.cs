/*
 * Forwards the control's Loaded and Unloaded events to the injected view model, which is also its
 * DataContext, so the model listens for area events only while the control is loaded.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
  public partial class EventsMeasureAreaView : UserControl
  {
    public EventsMeasureAreaView()
    {
      this.InitializeComponent();
      Loaded += LoadCycleHistoryMeasurementResultView_Loaded;
      Unloaded += LoadCycleHistoryMeasurementResultView_Unloaded;
    }

    void LoadCycleHistoryMeasurementResultView_Loaded(object sender, RoutedEventArgs e)
    {
      var observableObject = RegionContext.GetObservableContext(this);
      Model.ViewLoaded();
    }

    void LoadCycleHistoryMeasurementResultView_Unloaded(object sender, RoutedEventArgs e)
    {
      Model.ViewUnloaded();
    }

    /// <summary>
    /// Unity fills this through the setter. The getter casts DataContext with 'as', so replacing
    /// DataContext with another type makes Model null and the Loaded handler throw.
    /// </summary>
    [Dependency]
    public EventsMeasureAreaViewModel Model
    {
      get { return this.DataContext as EventsMeasureAreaViewModel; }
      set { this.DataContext = value; }
    }
  }
}
