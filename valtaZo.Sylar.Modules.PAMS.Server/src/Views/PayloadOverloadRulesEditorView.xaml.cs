/*
 * Code-behind for the payload overload rules grid. It receives its view model by Unity property
 * injection, forwards Loaded and Unloaded to it, and edits the rule bound to a row directly from
 * control events. Delete clears the rule property named in the sending control's Tag, and the
 * device and device type combos keep those two choices exclusive. The geofence tree offers an Any
 * entry ahead of the master-data geofence trees, and the disabled-items checkbox refreshes the
 * grid's default view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for PayloadOverloadRulesEditorView.xaml
    /// </summary>
    internal partial class PayloadOverloadRulesEditorView : UserControl, IProvideHeader
    {
        public PayloadOverloadRulesEditorView()
        {
            InitializeComponent();
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        /// <summary>
        /// Unity sets this after construction. The setter stores the view model as DataContext for
        /// the XAML bindings and the Model calls, and the getter returns null if DataContext holds
        /// anything else.
        /// </summary>
        [Dependency]
        public PayloadOverloadRulesEditorViewModel Model
        {
            get { return DataContext as PayloadOverloadRulesEditorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "Payload overload rules"; }
        }

        #region Private Event Handlers

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Clears the data in the specified property if the key use to call this method is the Delete key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rule_KeyDown(object sender, KeyEventArgs e)
        {
            var rule = (sender as FrameworkElement).DataContext as MachineAbuseRuleBase;
            // The Tag names the rule property to clear: Tag Geofence makes Delete set
            // rule.Geofence to null.
            string path = (sender as FrameworkElement).Tag as string;

            if (e.Key == Key.Delete)
            {
                ClearProperty(rule, path);
                // Marking the key handled keeps the Delete from reaching the control's own
                // handling.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Looks the property up on the runtime type, so members of derived rule types are found;
        /// the named property must exist and accept null.
        /// </summary>
        private void ClearProperty(object obj, string propertyName)
        {
            // Get property from the filter type
            var property = obj.GetType().GetProperty(propertyName);
            // Set the property to null.
            property.SetValue(obj, null, null);
        }

        private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                // Selecting a device clears the device type, while a change that adds no Device,
                // such as clearing the selection, clears only Device1.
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
        }

        private void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                // Mirrors the device combo: choosing a type clears Device1, and anything else
                // clears only DeviceType1.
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
        }

        private void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView != null)
            {
                // The trees are rebuilt from the current master data geofences each time the tree
                // loads.
                var modules = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);
                treeView.ItemsSource = CreateCompositeCollection(modules);
            }
        }

        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            var col = new CompositeCollection();
            // The Any item goes first; because it is a plain TreeViewItem, selecting it makes the
            // selection handler set the rule's geofence to null.
            col.Add(new TreeViewItem { Header = "Any" });
            foreach (object obj in objects)
            {
                col.Add(obj);
            }
            return col;
        }

        private void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            var geofenceViewModel = e.NewValue as TreeStructuredEntityViewModel<Geofence>;
            if (geofenceViewModel != null)
            {
                rule.Geofence = geofenceViewModel.Entity;
            }
            else
            {
                rule.Geofence = null;
            }
        }

        private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Refresh re-evaluates the grid's default collection view, so its rows are filtered
            // and sorted again after the checkbox changes.
            System.Windows.Data.CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
        }

        #endregion Private Event Handlers
    }
}
