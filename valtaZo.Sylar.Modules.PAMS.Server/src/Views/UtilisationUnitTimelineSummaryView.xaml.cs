/*
 * Code-behind that connects the control's WPF Loaded and Unloaded events to ViewLoaded and
 * ViewUnloaded on its view model, handing over the Prism region context on load.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class UtilisationUnitTimelineSummaryView : UserControl
    {
        public UtilisationUnitTimelineSummaryView()
        {
            InitializeComponent();

            Loaded += UtilisationUnitSummaryView_Loaded;
            Unloaded += UtilisationUnitSummaryView_Unloaded;
        }

        void UtilisationUnitSummaryView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void UtilisationUnitSummaryView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity injects the view model through this property, which stores it as DataContext. The
        /// getter's cast returns null if DataContext is set to anything else, so the Loaded and
        /// Unloaded handlers depend on injection having happened first.
        /// </summary>
        [Dependency]
        public UtilisationUnitTimelineSummaryViewModel Model
        {
            get { return DataContext as UtilisationUnitTimelineSummaryViewModel; }
            set { DataContext = value; }
        }
    }
}
