/*
 * Hosts a unit's timeline. When loaded, it gives the injected view model two things: the Unit from
 * the visual parent's DataContext and the TimelineState from the region context. When unloaded, it
 * tells the view model so.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views.DeviceUnitTimeline
{
    /// <summary>
    /// Interaction logic for DeviceUnitTimelineView.xaml
    /// </summary>
    public partial class DeviceUnitTimelineView : UserControl
    {
        public DeviceUnitTimelineView()
        {
            InitializeComponent();
            Loaded += DeviceUnitTimelineView_Loaded;
            Unloaded += DeviceUnitTimelineView_Unloaded;
        }


        private void DeviceUnitTimelineView_Loaded(object sender, RoutedEventArgs e)
        {
            // The Unit is read from the parent element's DataContext because this control's own
            // DataContext holds the view model.
            var unit = (VisualParent as FrameworkElement).DataContext as Unit;
            TimelineState state = RegionContext.GetObservableContext(this).Value as TimelineState;
            Model.ViewLoaded(unit, state);
        }
        
        
        private void DeviceUnitTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }


        [Dependency]
        public UnitTimelineViewModel Model
        {
            get { return DataContext as UnitTimelineViewModel; }
            set { DataContext = value; }
        }
    }
}
