/*
 * Code-behind for the navigator header: Unity injects the view model through Model, which stores
 * it as the DataContext, and the view's Loaded and Unloaded events call the model's ViewLoaded and
 * ViewUnloaded so it only listens for changes while shown.
 */
using System.Windows;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    public partial class DefectReportNavigatorHeader
    {
        public DefectReportNavigatorHeader()
        {
            InitializeComponent();

            Loaded += DefectReportNavigatorHeader_Loaded;
            Unloaded += DefectReportNavigatorHeader_Unloaded;
        }

        private void DefectReportNavigatorHeader_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void DefectReportNavigatorHeader_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Dependency]
        public DefectReportNavigatorHeaderViewModel Model
        {
            // Gives null when DataContext holds anything else, so a model must be injected before
            // the view loads.
            get { return DataContext as DefectReportNavigatorHeaderViewModel; }
            set { DataContext = value; }
        }
    }
}
