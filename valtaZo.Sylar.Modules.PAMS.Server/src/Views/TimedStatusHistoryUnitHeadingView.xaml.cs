/*
 * Code-behind that forwards WPF Loaded and Unloaded to the view model's ViewLoaded and
 * ViewUnloaded, passing the Prism region context on load. The ViewSortHint of "70" sets where
 * Prism orders this view among the other views in its region.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ViewSortHint("70")]
    internal partial class TimedStatusHistoryUnitHeadingView : UserControl
    {
        public TimedStatusHistoryUnitHeadingView()
        {
            InitializeComponent();
            Loaded += TimedStatusHistoryUnitHeadingView_Loaded;
            Unloaded += TimedStatusHistoryUnitHeadingView_Unloaded;
        }

        void TimedStatusHistoryUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void TimedStatusHistoryUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Set by Unity property injection and kept only as DataContext; the getter returns null if
        /// DataContext holds another type.
        /// </summary>
        [Dependency]
        public TimedStatusHistoryUnitHeadingViewModel Model
        {
            get { return DataContext as TimedStatusHistoryUnitHeadingViewModel; }
            set { this.DataContext = value; }
        }
    }
}
