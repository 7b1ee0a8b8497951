/*
 * Code-behind for a WPF editor of brake overheating rules. Unity injects the view model through
 * Model, which stores it as the DataContext, and the Loaded and Unloaded events forward to it. The
 * other handlers edit the MachineAbuseRuleBase bound to the row that raised the event. Delete
 * clears a property named by the sender's Tag. The device and device type combo boxes keep at most
 * one of Device1 and DeviceType1 set. The geofence tree offers an "Any" entry ahead of the
 * geofence hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Microsoft.Practices.Unity;

using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Common;
using valtaZo.PAMS.DataAccess;
using System.Collections;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for BrakeOverheatingRulesEditorView.xaml
    /// </summary>
    internal partial class BrakeOverheatingRulesEditorView : UserControl, IProvideHeader
    {
        public BrakeOverheatingRulesEditorView()
        {
            this.InitializeComponent();

            // Both lifecycle handlers call Model without a null check, so the view model must be
            // injected before the control is loaded.
            this.Loaded += new RoutedEventHandler(View_Loaded);
            this.Unloaded += new RoutedEventHandler(View_Unloaded);
        }
        #region Properties and members

        /// <summary>
        /// Unity fills this after construction. The getter yields null whenever DataContext holds
        /// some other type.
        /// </summary>
        [Dependency]
        public BrakeOverheatingRulesEditorViewModel Model
        {
            get { return DataContext as BrakeOverheatingRulesEditorViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Events

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model receives the hosting window rather than this control.
            Model.ViewLoaded(this.GetParentWindow());
        }

        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        void Rule_KeyDown(object sender, KeyEventArgs e)
        {
            MachineAbuseRuleBase rule = ((FrameworkElement)sender).DataContext as MachineAbuseRuleBase;
            // Tag holds a property name of the rule; a Tag of "Geofence", for example, makes
            // Delete set rule.Geofence to null.
            string propertyName = ((FrameworkElement)sender).Tag as string;
            if (e.Key == Key.Delete)
            {
                ClearProperty(rule, propertyName);
                // Only Delete is consumed; any other key keeps routing as normal.
                e.Handled = true;
            }
        }
        private void ClearProperty(object obj, string propertyName)
        {
            // The property is looked up by name on the runtime type. It must be public and accept
            // null, or the lookup or the set throws.
            obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
        }

        private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The rule comes from the DataContext of e.Source; events whose source is not bound to
            // a rule are ignored.
            MachineAbuseRuleBase rule = ((FrameworkElement)e.Source).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                // Only Device items count, and the first one wins. A deselection, or an added item
                // of another type, clears Device1.
                if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
                {
                    rule.Device1 = e.AddedItems.OfType<Device>().First();
                    // Picking a specific device drops any device type, so the rule targets one or
                    // the other.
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
            MachineAbuseRuleBase rule = ((FrameworkElement)e.Source).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                if (e.AddedItems != null && e.AddedItems.OfType<DeviceType>().Any())
                {
                    // This mirrors the device handler: choosing a type clears the specific device.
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
            TreeView tree = sender as TreeView;
            if (tree != null)
            {
                // The trees are rebuilt from the current master geofence list every time the tree
                // loads.
                var treeViewModels = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);

                tree.ItemsSource = CreateCompositeCollection(treeViewModels);
            }
        }

        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            var comp = new CompositeCollection();
            // The "Any" entry is a plain TreeViewItem and not a tree view model, so selecting it
            // reaches the else branch below and clears the rule's geofence.
            comp.Add(new TreeViewItem() { Header = "Any" });

            foreach (var obj in objects)
            {
                comp.Add(obj);
            }

            return comp;
        }

        private void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MachineAbuseRuleBase item = ((FrameworkElement)e.Source).DataContext as MachineAbuseRuleBase;
            // Geofence nodes are wrapped view models whose Entity is the Geofence that gets
            // assigned to the rule.
            TreeStructuredEntityViewModel<Geofence> entity = e.NewValue as TreeStructuredEntityViewModel<Geofence>;
            if (entity != null)
            {
                item.Geofence = entity.Entity;
            }
            else
            {
                item.Geofence = null;
            }
        }
        #endregion
        #region IProvideHeader Members

        public object HeaderInfo
        {
            // The text shown as this view's header.
            get { return "Brake overheating rules"; }
        }

        #endregion

        private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Refreshing the grid's default view reapplies any filter or sort on it after the
            // checkbox changes.
            System.Windows.Data.CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
        }
    }
}
