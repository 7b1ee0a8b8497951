/*
 * Hosts the unit heading view and passes its lifecycle to a view model that Unity injects through
 * Model and that is stored as the DataContext. On Loaded it hands the Prism region context
 * observable to ViewLoaded, and on Unloaded it calls ViewUnloaded. A WPF control can load and
 * unload more than once, so each pair repeats.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    /// <summary>
    /// Interaction logic for LoadCyclesUnitHeadingView.xaml
    /// </summary>
    internal partial class LoadCycleHistoryUnitHeadingView : UserControl
    {
        public LoadCycleHistoryUnitHeadingView()
        {
            InitializeComponent();
            Loaded += LoadCycleHistoryUnitHeadingView_Loaded;
            Unloaded += LoadCycleHistoryUnitHeadingView_Unloaded;
        }

        private void LoadCycleHistoryUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void LoadCycleHistoryUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// The getter reads the DataContext back with an as cast. The Loaded and Unloaded handlers
        /// therefore need the DataContext to remain this view model type.
        /// </summary>
        [Dependency]
        public LoadCyclesUnitHeadingViewModel Model
        {
            get { return this.DataContext as LoadCyclesUnitHeadingViewModel; }
            set { this.DataContext = value; }
        }
    }
}
