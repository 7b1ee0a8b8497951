/*
 * Code-behind for an editor of material destination rules, shown in a grid where each row is bound
 * to one rule. Loading and unloading are passed to the injected view model. Combo and drop-down
 * tree handlers write the user's choice straight onto the row's rule, found through the raising
 * element's DataContext. Device and device type choices cancel each other out. The geofence and
 * material trees are both filled on load behind a shared "Any" entry, which maps to null on the
 * rule. Delete clears the property named by the sending element's Tag, and the show-disabled
 * checkbox refreshes the grid's view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for MaterialDestinationRulesEditorView.xaml
    /// </summary>
    internal partial class MaterialDestinationRulesEditorView : UserControl, IProvideHeader
    {
        public MaterialDestinationRulesEditorView()
        {
            InitializeComponent();
            Loaded += MaterialDestinationRulesEditorView_Loaded;
            Unloaded += MaterialDestinationRulesEditorView_Unloaded;
        }


        private void MaterialDestinationRulesEditorView_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            // Model is read from DataContext, so setter injection must have happened before the
            // control loads.
            Model.ViewLoaded(this.GetParentWindow());
        }

        private void MaterialDestinationRulesEditorView_Unloaded(
            object sender,
            RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }


        #region Utility methods and event handlers
        private void Rule_KeyDown(
            object sender,
            KeyEventArgs e)
        {
            var rule = (sender as FrameworkElement).DataContext as MaterialDestinationRule;
            var propertyName = (sender as FrameworkElement).Tag as string;

            // Keys other than Delete pass through untouched; Delete is marked handled so it stops
            // routing once the property is cleared.
            if (e.Key == Key.Delete)
            {
                ClearProperty(rule, propertyName);

                e.Handled = true;
            }
        }

        private void ClearProperty(
            object obj,
            string propertyName)
        {
            // The sender's Tag must name a public property of the rule's runtime type that accepts
            // null, since the value written is always null.
            obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
        }

        #endregion

        #region Device 1
        private void _device1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MaterialDestinationRule;

            // A chosen device replaces any device type on the rule; an empty selection, as when
            // the combo is cleared, nulls only Device1 and leaves DeviceType1 as it was.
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
        #endregion


        #region DeviceType1
        private void _deviceType1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MaterialDestinationRule;

            if (e.AddedItems != null && e.AddedItems.OfType<DeviceType>().Any())
            {
                // Device type and device cancel each other out here as well: setting a type drops
                // the device.
                rule.Device1 = null;
                rule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
            }
            else
            {
                rule.DeviceType1 = null;
            }
        }
        #endregion

        
        #region Geofence
        private void _geofenceDropDownTreeView_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            // The geofence trees are rebuilt from the master data on every load of the drop-down
            // rather than kept between loads.
            var trees = TreeStructuredEntityViewModel<Geofence>.BuildTrees(
                ServerRoot.Instance.MasterData.Geofences);

            (sender as TreeView).ItemsSource = CreateCompositeCollection(trees);
        }

        /// <summary>
        /// Returns a <see cref="CompositeCollection"/> of the given objects,
        /// starting with a <see cref="TreeViewItem"/> with
        /// <c>Header</c> <see langword="set"/> to "Any".
        /// </summary>
        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            // The geofence and material loaders both use this, so both trees open with the same
            // "Any" choice.
            var collection = new CompositeCollection();

            // "Any" option 
            collection.Add(new TreeViewItem { Header = "Any" });

            // Each tree root is added after "Any" in the order given, with no sorting or filtering
            // here.
            foreach (var tree in objects)
            {
                collection.Add(tree);
            }

            return collection;
        }

        private void _geofenceDropDownTreeView_SelectedItemChanged(
            object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MaterialDestinationRule;
            // If the "Any" TreeViewItem is selected, NewValue is not a
            // TreeStructuredEntityViewModel, the cast gives null, and the rule's geofence is
            // cleared.
            var geofence = e.NewValue as TreeStructuredEntityViewModel<Geofence>;

            rule.Geofence = (geofence != null) ? geofence.Entity : null;
        }
        #endregion


        #region Material
        private void _materialDropDownTreeView_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            // Same pattern as the geofence tree, built from the master data materials.
            var trees = TreeStructuredEntityViewModel<Material>.BuildTrees(
                ServerRoot.Instance.MasterData.Materials);

            (sender as TreeView).ItemsSource = CreateCompositeCollection(trees);
        }

        private void _materialDropDownTreeView_SelectedItemChanged(
            object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MaterialDestinationRule;
            var code = e.NewValue as TreeStructuredEntityViewModel<Material>;

            // A selection that is not a material view model, including "Any", leaves the rule with
            // no material.
            rule.Material = (code != null) ? code.Entity : null;
        }
        #endregion

        private void _showDisabledItemsCheckBox_Click(
            object sender,
            RoutedEventArgs e)
        {
            // Refresh re-evaluates the grid's default collection view, so any filter or sort on
            // that view is applied again once the checkbox changes.
            CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
        }

        [Dependency]
        public MaterialDestinationRulesEditorViewModel Model
        {
            // Gives null while DataContext holds some other type.
            get { return DataContext as MaterialDestinationRulesEditorViewModel; }
            set { DataContext = value; }
        }


        #region IProvideHeader Members
        public object HeaderInfo
        {
            get { return "Material destination rules"; }
        }
        #endregion
    }
}
