/*
 * Code-behind that ties the control's life cycle to its view model: on WPF Loaded it passes the
 * Prism region context to Model.ViewLoaded, and on Unloaded it calls Model.ViewUnloaded.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class EventsUnitTimelineSummaryView : UserControl
    {
        public EventsUnitTimelineSummaryView()
        {
            InitializeComponent();

            Loaded += EventsUnitSummaryView_Loaded;
            Unloaded += EventsUnitSummaryView_Unloaded;
        }

        /// <summary>
        /// WPF can raise Loaded again after Unloaded, for example when the control is moved, so
        /// ViewLoaded and ViewUnloaded may each run several times.
        /// </summary>
        void EventsUnitSummaryView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void EventsUnitSummaryView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity fills this by property injection, and the value is kept only as DataContext, so
        /// the getter returns null if DataContext is later given another type.
        /// </summary>
        [Dependency]
        public EventsUnitTimelineSummaryViewModel Model
        {
            get { return DataContext as EventsUnitTimelineSummaryViewModel; }
            set { DataContext = value; }
        }
    }
}
