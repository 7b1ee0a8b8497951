/*
 * Code-behind for the per-device defect report heading. On load it hands the region's observable
 * context to the injected view model, and on unload it tells the model to stop.
 */
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Properties;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    /// <summary>
    /// Interaction logic for DefectReportUnitHeadingView.xaml
    /// </summary>
    [ViewSortHint("92")]
    public partial class DefectReportUnitHeadingView : UserControl
    {
        #region Constructors
        
        public DefectReportUnitHeadingView()
        {
            InitializeComponent();
            Loaded += DefectReportUnitHeadingView_Loaded;
            Unloaded += DefectReportUnitHeadingView_Unloaded;
        }

        void DefectReportUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            // The observable wrapper lets the model follow later changes to the region context,
            // not just its value at load.
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void DefectReportUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }
        
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Unity injects the model through this property, and it becomes the DataContext for
        /// bindings.
        /// </summary>
        [Dependency]
        public DefectReportUnitHeadingViewModel Model
        {
            get { return DataContext as DefectReportUnitHeadingViewModel; }
            set { DataContext = value; }
        }
        
        #endregion Properties
    }
} //end ns
