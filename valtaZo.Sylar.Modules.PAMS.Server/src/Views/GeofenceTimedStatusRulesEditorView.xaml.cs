/*
 * Code-behind for a grid that edits time-in-geofence rules. The injected view model learns of load
 * and unload, while the other handlers write edits straight onto the rule bound to each control.
 * The device and device-type pickers are mutually exclusive on a rule. The geofence drop-down is
 * filled with trees built from the server's master geofences behind an "Any" entry. The Delete key
 * clears a cell's property by reflection, and the show-disabled checkbox refreshes the grid's
 * view.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;

#endregion

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class GeofenceTimedStatusRulesEditorView : IProvideHeader
    {
        #region Properties

        /// <summary>
        /// Unity sets this after construction, which makes the view model the DataContext that
        /// every binding in the view reads from.
        /// </summary>
        [Dependency]
        public GeofenceTimedStatusRulesEditorViewModel Model
        {
            get { return DataContext as GeofenceTimedStatusRulesEditorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "Geo fences timed status"; }
        }

        #endregion

        #region Constructor

        public GeofenceTimedStatusRulesEditorView()
        {
            InitializeComponent();
            Loaded += GeofenceTimedStatusRulesEditorView_Loaded;
            Unloaded += GeofenceTimedStatusRulesEditorView_Unloaded;
        }

        #endregion

        #region Event Handler

        private void GeofenceTimedStatusRulesEditorView_Loaded(
            object sender
            , RoutedEventArgs e
            )
        {
            Model.ViewLoaded( this.GetParentWindow() );

        }

        private void GeofenceTimedStatusRulesEditorView_Unloaded(
            object sender
            , RoutedEventArgs e
            )
        {
            Model.ViewUnloaded();
        }

        private void Rule_KeyDown(
            object sender
            , KeyEventArgs e
            )
        {
            // The rule comes from the row's DataContext, and the control's Tag must hold the name
            // of the rule property that the cell edits.
            var rule = ( sender as FrameworkElement ).DataContext as TimeInGeofenceRule;
            var propertyName = ( sender as FrameworkElement ).Tag as string;

            // Only Delete acts; any other key passes on unhandled, so normal editing is
            // unaffected.
            if( e.Key == Key.Delete )
            {
                ClearProperty( rule, propertyName );
                e.Handled = true;
            }
        }

        private void ClearProperty(
            object obj,
            string propertyName
            )
        {
            // The property is found on the object's runtime type; if the Tag names no property,
            // GetProperty returns null and the call throws.
            obj.GetType().GetProperty( propertyName ).SetValue( obj, null );
        }

        private void _device1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e
            )
        {
            var rule = ( e.Source as FrameworkElement ).DataContext as TimeInGeofenceRule;
            // Choosing a device also clears the device type, so a rule names at most one of the
            // two, e.g. picking device D gives Device1 = D and DeviceType1 = null. A selection
            // holding no Device resets only Device1.
            if( ( e.AddedItems != null ) && e.AddedItems.OfType<Device>().Any() )
            {
                rule.Device1 = e.AddedItems.OfType<Device>().First();
                rule.DeviceType1 = null;
            }
            else
                rule.Device1 = null;
        }

        private void _deviceType1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e
            )
        {
            var rule = ( e.Source as FrameworkElement ).DataContext as TimeInGeofenceRule;
            // Mirrors the device handler: a chosen device type clears the device, and a selection
            // with no DeviceType resets only DeviceType1.
            if( ( e.AddedItems != null ) && e.AddedItems.OfType<DeviceType>().Any() )
            {
                rule.Device1 = null;
                rule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
            }
            else
                rule.DeviceType1 = null;
        }

        private void _geofenceDropDownTreeView_Loaded(
            object sender,
            RoutedEventArgs e
            )
        {
            // The trees are rebuilt from the current master geofences each time the drop-down
            // loads, so they show the data as it is at that moment.
            var geofenceTreeNodes = TreeStructuredEntityViewModel<Geofence>.BuildTrees( ServerRoot.Instance.MasterData.Geofences );
            ( sender as TreeView ).ItemsSource = CreateCompositeCollection( geofenceTreeNodes );
        }

        private CompositeCollection CreateCompositeCollection(
                    IEnumerable<object> objects
            )
        {
            var collection = new CompositeCollection();
            // The leading "Any" entry is a plain TreeViewItem, not a tree node, so selecting it
            // makes the selection handler clear the rule's geofence.
            collection.Add( new TreeViewItem { Header = "Any" } );

            foreach( var item in objects )
            {
                collection.Add( item );
            }

            return collection;
        }

        private void _geofenceDropDownTreeView_SelectedItemChanged(
            object sender,
            RoutedPropertyChangedEventArgs<object> e
            )
        {
            var rule = ( e.Source as FrameworkElement ).DataContext as TimeInGeofenceRule;
            // Anything that is not a geofence node, such as the "Any" entry or an empty selection,
            // leaves the rule with no geofence.
            var treeNode = e.NewValue as TreeStructuredEntityViewModel<Geofence>;
            if( treeNode != null )
                rule.Geofence = treeNode.Entity;
            else
                rule.Geofence = null;
        }

        private void _showDisabledItemsCheckBox_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            // Refresh makes the default view over the grid's items evaluate its filter and sort
            // again once the checkbox has changed.
            CollectionViewSource.GetDefaultView( _rulesDataGrid.ItemsSource ).Refresh();
        }

        #endregion
    }
}
