/*
 * Code-behind for the engine overspeed rule grid: it forwards Loaded and Unloaded to the injected
 * view model and edits each row's bound rule straight from control events. Delete clears the rule
 * property named in a control's Tag, the device and device type pickers exclude each other, and
 * the geofence tree comes from server master data with an extra Any entry.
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
	/// EngineOverspeedRules editor view.
	/// </summary>
	internal partial class EngineOverspeedRulesEditorView : IProvideHeader
	{
		#region Constructors

		/// <summary>
		/// Initializes a new <see cref="EngineOverspeedRulesEditorView"/> instance.
		/// </summary>
		public EngineOverspeedRulesEditorView()
		{
			InitializeComponent();

			// Both handlers call into Model, so the view model has to be set before the view
			// enters or leaves the visual tree.
			this.Loaded += new RoutedEventHandler(View_Loaded);
			this.Unloaded += new RoutedEventHandler(View_Unloaded);
		}

		#endregion

		#region Properties

        /// <summary>
        /// Unity fills this by property injection; the view model is held only as the DataContext,
        /// and the getter gives null if the DataContext holds another type.
        /// </summary>
        [Dependency]
        public EngineOverspeedRulesEditorViewModel Model
        {
            get { return DataContext as EngineOverspeedRulesEditorViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Gets the header info.
        /// </summary>
        public object HeaderInfo
        {
            get { return "Engine overspeed rules"; }
        }

		#endregion
        #region Event Handling

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Each cell control's Tag names the rule property it edits, so Delete on a control tagged
        /// Geofence sets the row rule's Geofence to null; other keys pass through unhandled.
        /// </summary>
        private void Rule_KeyDown(object sender, KeyEventArgs e)
        {
            MachineAbuseRuleBase rule = (sender as FrameworkElement).DataContext as MachineAbuseRuleBase;
            string propertyName = (sender as FrameworkElement).Tag as string;

            if (e.Key == Key.Delete)
            {
                ClearProperty(rule, propertyName);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The name must match a public property of the object's runtime type that accepts null,
        /// otherwise the reflection call throws.
        /// </summary>
        private void ClearProperty(object obj, string propertyName)
        {
            obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
        }

        /// <summary>
        /// A rule targets a device or a device type, not both: storing the first added Device
        /// clears DeviceType1, and a selection with no Device clears Device1.
        /// </summary>
        private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Get the rule being edited.
            MachineAbuseRuleBase rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                // If a device has been selected.
                if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
                {
                    rule.Device1 = e.AddedItems.OfType<Device>().First();

                    // Make sure that the device type isn't selected.
                    rule.DeviceType1 = null;
                }
                else
                {
                    rule.Device1 = null;
                }
            }
        }

        /// <summary>
        /// Mirrors the device handler: a chosen device type clears Device1 before it is stored.
        /// </summary>
        private void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Get the rule being edited.
            MachineAbuseRuleBase rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                // If a device type has been selected.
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

        /// <summary>
        /// Rebuilt each time the tree loads, from the ServerRoot singleton's geofences, so it
        /// reflects master data at that moment.
        /// </summary>
        private void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
            {
                var viewModels = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);
                treeView.ItemsSource = CreateCompositeCollection(viewModels);
            }
        }

        /// <summary>
        /// The Any node is a plain TreeViewItem, not a geofence view model, so selecting it makes
        /// the selection handler set the rule's geofence to null.
        /// </summary>
        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            // Create a composite collection.
            CompositeCollection collection = new CompositeCollection();

            // Add a special node for any geofence.
            collection.Add(new TreeViewItem { Header = "Any" });

            foreach (object obj in objects)
                collection.Add(obj);

            return collection;
        }

        private void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MachineAbuseRuleBase rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;

            // A cleared selection is treated like the Any node and also removes the geofence.
            TreeStructuredEntityViewModel<Geofence> viewModel = e.NewValue as TreeStructuredEntityViewModel<Geofence>;
            if (viewModel != null)
            {
                rule.Geofence = viewModel.Entity;
            }
            else
            {
                rule.Geofence = null;
            }
        }

        /// <summary>
        /// Refreshing the default view re-applies any filter and sort on it, so the visible rows
        /// are recomputed.
        /// </summary>
        private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Refresh the data grid.
            CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
        }

        #endregion
	}
}
