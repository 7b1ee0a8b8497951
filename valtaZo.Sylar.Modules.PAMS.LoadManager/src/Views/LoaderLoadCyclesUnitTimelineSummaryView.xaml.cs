/*
 * Binds the loader timeline summary view to its injected view model and ties the model's work to
 * the view's time in the visual tree. Loaded passes the Prism region context observable to
 * ViewLoaded, and Unloaded calls ViewUnloaded. Because Model is the DataContext read back with an
 * as cast, both handlers need the DataContext to stay a
 * LoaderLoadCyclesUnitTimelineSummaryViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    /// <summary>
    /// Interaction logic for LoaderLoadCyclesUnitTimelineSummaryView.xaml
    /// </summary>
    internal partial class LoaderLoadCyclesUnitTimelineSummaryView : UserControl
    {
        public LoaderLoadCyclesUnitTimelineSummaryView()
        {
            InitializeComponent();
            Loaded += LoadCycleHistoryUnitSummaryView_Loaded;
            Unloaded += LoadCycleHistoryUnitSummaryView_Unloaded;
        }

        private void LoadCycleHistoryUnitSummaryView_Loaded(object sender, RoutedEventArgs e)
        {
            ObservableObject<object> context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void LoadCycleHistoryUnitSummaryView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Dependency]
        public LoaderLoadCyclesUnitTimelineSummaryViewModel Model
        {
            get { return this.DataContext as LoaderLoadCyclesUnitTimelineSummaryViewModel; }
            set { this.DataContext = value; }
        }
    }
}
