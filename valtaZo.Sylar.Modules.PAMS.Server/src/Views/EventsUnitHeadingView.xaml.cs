/*
 * Code-behind that connects this heading view to its injected view model. On WPF Loaded it passes
 * the Prism region context to the model's ViewLoaded, and on Unloaded it calls ViewUnloaded, so
 * the model's subscriptions are tied to the view being on screen.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ViewSortHint("30")]
    partial class EventsUnitHeadingView
    {
        public EventsUnitHeadingView()
        {
            InitializeComponent();
            Loaded += EventsUnitHeadingView_Loaded;
            Unloaded += EventsUnitHeadingView_Unloaded;
        }

        void EventsUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void EventsUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity injects this after construction, and storing it as DataContext makes it the source
        /// for the XAML bindings.
        /// </summary>
        [Dependency]
        public EventsUnitHeadingViewModel Model
        {
            get { return DataContext as EventsUnitHeadingViewModel; }
            set { DataContext = value; }
        }
    }
}
