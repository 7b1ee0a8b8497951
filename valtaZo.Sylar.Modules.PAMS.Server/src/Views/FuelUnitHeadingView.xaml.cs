/*
 * Code-behind for the fuel heading view. Loaded and Unloaded forward the Prism region context and
 * unload call to the injected model, which Unity assigns as the DataContext.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ViewSortHint("20")]
    partial class FuelUnitHeadingView
    {
        public FuelUnitHeadingView()
        {
            InitializeComponent();
            Loaded +=FuelUnitHeadingView_Loaded;
            Unloaded += FuelUnitHeadingViewView_Unloaded;
        }

        void FuelUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void FuelUnitHeadingViewView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity sets this property, and the bindings read the model through DataContext.
        /// </summary>
        [Dependency]
        public FuelUnitHeadingViewModel Model
        {
            get { return DataContext as FuelUnitHeadingViewModel; }
            set { DataContext = value; }
        }
    }
}
