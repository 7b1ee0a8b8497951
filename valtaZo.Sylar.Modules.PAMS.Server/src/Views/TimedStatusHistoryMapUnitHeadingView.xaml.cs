/*
 * Gives the view model the control's Prism region context on Loaded and tells it on Unloaded. The
 * model is injected by Unity through Model and is also the DataContext.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
  /// <summary>
  /// Interaction logic for TimedStatusHistoryMapUnitHeadingView.xaml
  /// </summary>
  [ViewSortHint("70")]
  internal partial class TimedStatusHistoryMapUnitHeadingView : UserControl
  {
    #region Implementation

    public TimedStatusHistoryMapUnitHeadingView()
    {
      InitializeComponent();

      Loaded += TimedStatusHistoryUnitHeadingView_Loaded;
      Unloaded += TimedStatusHistoryUnitHeadingView_Unloaded;
    }

    private void TimedStatusHistoryUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
    {
      // The observable region context is fetched on each Loaded and passed on, so the model gets
      // it every time the control is loaded.
      var observableObject = RegionContext.GetObservableContext(this);
      Model.ViewLoaded(observableObject);
    }

    private void TimedStatusHistoryUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
    {
      Model.ViewUnloaded();
    }

    #endregion 

    /// <summary>
    /// The getter casts DataContext with 'as', so any other DataContext makes Model null and the
    /// load and unload handlers throw.
    /// </summary>
    [Dependency]
    public TimedStatusHistoryUnitHeadingViewModel Model
    {
      get { return this.DataContext as TimedStatusHistoryUnitHeadingViewModel; }
      set { this.DataContext = value; }
    }
  }
}
