/*
 * Code-behind that receives its view model as DataContext through Unity property injection and
 * calls it when the view is loaded and unloaded, so the model follows the view's lifetime.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for TruckLoadCyclesMeasureAreaView.xaml
    /// </summary>
    public partial class TruckLoadCyclesMeasureAreaView : UserControl
    {
        public TruckLoadCyclesMeasureAreaView()
        {
            InitializeComponent();
            Loaded += LoadCycleHistoryMeasurementResultView_Loaded;
            Unloaded += LoadCycleHistoryMeasurementResultView_Unloaded;
        }

        private void LoadCycleHistoryMeasurementResultView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void LoadCycleHistoryMeasurementResultView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// The setter is the only place this file assigns DataContext; the getter yields null if
        /// another object is the data context.
        /// </summary>
        [Dependency]
        public TruckLoadCyclesMeasureAreaViewModel Model
        {
            get { return DataContext as TruckLoadCyclesMeasureAreaViewModel; }
            set { DataContext = value; }
        }
    }
}
