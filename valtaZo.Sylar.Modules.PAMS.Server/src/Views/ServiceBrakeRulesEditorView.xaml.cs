/*
 * Code-behind for a WPF editor of service brake rules. Unity supplies the view model through the
 * Model property, which stores it as the DataContext. Load and unload events go to the model, and
 * the parent window is passed on load. The other handlers edit the rule bound to the row that
 * raised the event. Delete clears a field named in the element's Tag. The device and device type
 * combo boxes keep those two choices mutually exclusive. A geofence tree with a leading "Any"
 * entry sets or clears the rule's geofence. The show-disabled checkbox refreshes the grid's
 * default view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    ///     Interaction logic for ServiceBrakeRulesEditorView.xaml
    /// </summary>
    internal partial class ServiceBrakeRulesEditorView : UserControl, IProvideHeader
    {
        public ServiceBrakeRulesEditorView()
        {
            InitializeComponent();

            // WPF can raise Loaded and Unloaded more than once, for example when tabs switch, so
            // the model may receive ViewLoaded and ViewUnloaded repeatedly.
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        /// <summary>
        /// Unity sets this by property injection after construction, and the Loaded handler needs
        /// it set. The getter returns null if DataContext holds anything else.
        /// </summary>
        [Dependency]
        public ServiceBrakeRulesEditorViewModel Model
        {
            get => DataContext as ServiceBrakeRulesEditorViewModel;
            set => DataContext = value;
        }

        public object HeaderInfo => "Service brake rules";

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// The sender's DataContext must be the row's rule and its Tag the name of the rule
        /// property to clear. Only Delete acts. Marking the event handled stops it bubbling to
        /// ancestors such as the grid, whose own Delete handling could otherwise run.
        /// </summary>
        private void Rule_KeyDown(object sender, KeyEventArgs e)
        {
            var rule = (sender as FrameworkElement).DataContext as MachineAbuseRuleBase;
            var name = (sender as FrameworkElement).Tag as string;
            if (e.Key == Key.Delete)
            {
                ClearProperty(rule, name);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sets the named public property to null by reflection. The name must match a property of
        /// the runtime type whose type accepts null. For an unknown name, GetProperty returns null
        /// and the call throws.
        /// </summary>
        private void ClearProperty(object obj, string propertyName)
        {
            obj.GetType().GetProperty(propertyName)
                .SetValue(obj, null, null);
        }

        /// <summary>
        /// A rule targets one device or one device type, not both. Picking device D sets Device1 to
        /// D and clears DeviceType1. A change that adds no Device, such as clearing the box, clears
        /// only Device1. Rows whose DataContext is not a MachineAbuseRuleBase are ignored.
        /// </summary>
        private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;

            if (rule != null)
                if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
                {
                    rule.Device1 = e.AddedItems.OfType<Device>().First();
                    rule.DeviceType1 = null;
                }
                else
                {
                    rule.Device1 = null;
                }
        }

        /// <summary>
        /// Mirrors the device handler. Picking a device type clears Device1, and a change that adds
        /// no DeviceType clears only DeviceType1.
        /// </summary>
        private void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;

            if (rule != null)
                if (e.AddedItems != null && e.AddedItems.OfType<DeviceType>().Any())
                {
                    rule.Device1 = null;
                    rule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
                }
                else
                {
                    rule.DeviceType1 = null;
                }
        }

        /// <summary>
        /// Rebuilds the geofence hierarchy from the master data each time the tree loads, so
        /// changes to the geofence list appear on the next load.
        /// </summary>
        private void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView != null)
            {
                var trees = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);
                treeView.ItemsSource = CreateCompositeCollection(trees);
            }
        }

        /// <summary>
        /// The plain "Any" item always comes first, followed by each root in the given order. For
        /// roots A and B, the tree shows Any, A, B.
        /// </summary>
        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            var collection = new CompositeCollection();

            collection.Add(new TreeViewItem {Header = "Any"});

            foreach (var o in objects)
            {
                collection.Add(o);
            }

            return collection;
        }

        /// <summary>
        /// Selecting a geofence node stores its entity on the row's rule. Selecting "Any" yields a
        /// TreeViewItem rather than a geofence node, so the cast gives null and the geofence is
        /// cleared. The same happens when the selection is removed.
        /// </summary>
        private void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            var selectedItem = e.NewValue as TreeStructuredEntityViewModel<Geofence>;

            if (selectedItem != null)
                rule.Geofence = selectedItem.Entity;
            else
                rule.Geofence = null;
        }

        /// <summary>
        /// Refresh reapplies any filter and sort on the grid's default collection view after the
        /// checkbox changes.
        /// </summary>
        private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
        }
    }
}
