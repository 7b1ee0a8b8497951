/*
 * Code-behind for an event filter view whose menu check items switch severity and vendor filters.
 * On Loaded it hands the Prism region context to the view model, which finds the dashboard's event
 * lists there. On Unloaded it tells the view model to detach from those lists. Each menu click
 * passes the item's header text and check state to the view model, which rebuilds the filtered
 * event list.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public partial class EventFilter : UserControl
    {
        private SeverityToTextConverter severityTextConverter = new SeverityToTextConverter();

        public EventFilter()
        {
            // Required to initialize variables
            InitializeComponent();
            // Loaded and Unloaded are paired so the view model attaches to the active-events list
            // while the view is shown and detaches when it leaves.
            Loaded += EventFilter_Loaded;
            Unloaded += EventFilter_Unloaded;
        }

        private void EventFilter_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void EventFilter_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity sets this property when it builds the view, and the setter stores the instance as
        /// the DataContext. The getter returns null when the DataContext is anything else.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public EventFilterViewModel Model
        {
            get { return DataContext as EventFilterViewModel; }
            set { DataContext = value; }
        }

        private void SeverityFilter_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            // The header text serves as the filter key, so it must match the string the view model
            // made from the severity converter.
            var sev = item.Header;
            var check = item.IsChecked;
            Model.SeverityFilterChange(sev, check);
        }

        private void VendorFilter_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            var vendor = item.Header;
            var check = item.IsChecked;
            Model.VendorFilterChange(vendor, check);
        }
    }
}
