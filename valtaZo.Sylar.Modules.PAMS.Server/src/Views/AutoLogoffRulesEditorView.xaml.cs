/*
 * Code-behind for the auto-logoff rule editor. It passes load and unload on to the injected view
 * model, and turns grid edits into writes on the AutoLogoffRule bound to the edited row. Key
 * presses clear a property named by the control's Tag. The two device combo boxes keep device and
 * device type mutually exclusive, and the geofence tree offers an "Any" entry ahead of the real
 * geofences.
 */
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	partial class AutoLogoffRulesEditorView : UserControl, IProvideHeader
	{
		public AutoLogoffRulesEditorView()
		{
			this.InitializeComponent();
			this.Loaded += AutoLogoffRulesEditorView_Loaded;
			this.Unloaded += AutoLogoffRulesEditorView_Unloaded;
		}

		/// <summary>
		/// Each Loaded is paired with ViewUnloaded on Unloaded, so the view model gets one call
		/// each time the control enters or leaves the tree, together with the window that hosts it.
		/// </summary>
		void AutoLogoffRulesEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewLoaded(this.GetParentWindow());
		}

		void AutoLogoffRulesEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewUnloaded();
		}

		/// <summary>
		/// Delete on a rule cell sets the rule property named by the sender's Tag to null and marks
		/// the key handled; other keys pass through. The Tag must name a public property of
		/// AutoLogoffRule that accepts null.
		/// </summary>
		void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			var rule = (sender as FrameworkElement).DataContext as AutoLogoffRule;
			var propertyName = (sender as FrameworkElement).Tag as string;
			if (e.Key == Key.Delete)
			{
				ClearProperty(rule, propertyName);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Sets the property through reflection; GetProperty returns null for a name that matches
		/// no public property, so the name in Tag has to be exact.
		/// </summary>
		void ClearProperty(object obj, string propertyName)
		{
			var propertyInfo = obj.GetType().GetProperty(propertyName);
			propertyInfo.SetValue(obj, null, null);
		}

		/// <summary>
		/// Picking a device clears DeviceType1, so a rule targets either one device or one device
		/// type. A selection with no Device among AddedItems sets only Device1 to null and leaves
		/// DeviceType1 as it is.
		/// </summary>
		void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as AutoLogoffRule;
			if (rule == null)
			{
				return;
			}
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
		/// Mirrors the device handler: choosing a type clears Device1, while clearing the type
		/// leaves Device1 untouched.
		/// </summary>
		void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as AutoLogoffRule;
			if (rule == null)
			{
				return;
			}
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
		/// Rebuilds the geofence trees from master data each time the tree view loads, so it lists
		/// the geofences current at that moment.
		/// </summary>
		void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			var trees = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);
			(sender as TreeView).ItemsSource = CreateCompositeCollection(trees);
		}

		/// <summary>
		/// The "Any" entry goes first; it is a plain TreeViewItem and not a geofence view model, so
		/// selecting it makes the selection handler set the rule's Geofence to null.
		/// </summary>
		CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
		{
			var compositeCollection = new CompositeCollection();
			compositeCollection.Add(new TreeViewItem { Header = "Any" });
			foreach (var obj in objects)
			{
				compositeCollection.Add(obj);
			}
			return compositeCollection;
		}

		/// <summary>
		/// Only a TreeStructuredEntityViewModel selection yields a geofence; any other item,
		/// including "Any", or no selection at all, clears Geofence.
		/// </summary>
		void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as AutoLogoffRule;
			var newTreeViewModel = e.NewValue as TreeStructuredEntityViewModel<Geofence>;
			if (newTreeViewModel != null)
			{
				rule.Geofence = newTreeViewModel.Entity;
			}
			else
			{
				rule.Geofence = null;
			}
		}

		/// <summary>
		/// Refresh re-runs the filter and sort of the grid's default collection view against the
		/// same items; the checkbox state itself is not read here.
		/// </summary>
		void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			var itemsSource = _rulesDataGrid.ItemsSource;
			var collectionViewSource = CollectionViewSource.GetDefaultView(itemsSource);
			collectionViewSource.Refresh();
		}

		/// <summary>
		/// Unity sets this property on resolution; storing it as the DataContext makes the view
		/// model the binding source, and the getter returns null if the DataContext holds anything
		/// else.
		/// </summary>
		[Dependency]
		public AutoLogoffRulesEditorViewModel Model
		{
			get { return this.DataContext as AutoLogoffRulesEditorViewModel; }
			set { this.DataContext = value; }
		}

		public object HeaderInfo
		{
			get { return "Auto logoff"; }
		}
	}
}
