/*
 * Code-behind for the comms monitoring rules editor. Unity injects the view model, which becomes
 * the DataContext, and the Loaded and Unloaded events forward to the model's ViewLoaded (with the
 * parent window) and ViewUnloaded. The editing handlers write directly onto the
 * CommsMonitoringRule bound to the element that raised the event. The Delete key nulls a property
 * named by the element's Tag, a device combo selection sets Device1, and a geofence tree selection
 * sets or clears Geofence. The geofence tree is filled when it loads, with an "Any" entry followed
 * by the tree roots built from the master data geofences.
 */
using System.Collections;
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
	/// Interaction logic for CommsMonitoringRulesEditorView.xaml
	/// </summary>
	internal partial class CommsMonitoringRulesEditorView : UserControl, IProvideHeader
	{
		public CommsMonitoringRulesEditorView()
		{
			this.InitializeComponent();

			this.Loaded += CommsMonitoringRulesEditorView_Loaded;
			this.Unloaded += CommsMonitoringRulesEditorView_Unloaded;
		}

		/// <summary>
		/// Filled by Unity property injection; the getter returns null whenever the DataContext is
		/// not this view model type, so the Loaded and Unloaded handlers depend on injection having
		/// happened first.
		/// </summary>
		[Dependency]
		public CommsMonitoringRulesEditorViewModel Model
		{
			get { return DataContext as CommsMonitoringRulesEditorViewModel; }
			set { DataContext = value; }
		}

		#region IProvideHeader Members

		public object HeaderInfo
		{
			get { return "Comms monitoring rules"; }
		}

		#endregion

		private void CommsMonitoringRulesEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded(this.GetParentWindow());
		}

		private void CommsMonitoringRulesEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		private void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			var rule = (sender as FrameworkElement).DataContext as CommsMonitoringRule;
			// The element's Tag carries the name of the rule property to clear, so one KeyDown
			// handler can serve several cells.
			var propertyName = (sender as FrameworkElement).Tag as string;

			if (e.Key == Key.Delete)
			{
				ClearProperty(rule, propertyName);
				e.Handled = true;
			}
		}

		private void ClearProperty(object obj, string propertyName)
		{
			// Reflection by name: the property must exist on the runtime type and accept null,
			// otherwise GetProperty or SetValue throws.
			obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
		}

		private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as CommsMonitoringRule;

			if (rule == null)
			{
				return;
			}

			// Choosing a device also clears DeviceType1; an empty or non-device selection clears
			// only Device1 and leaves DeviceType1 as it is.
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

		private void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			var trees = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);
			(sender as TreeView).ItemsSource = CreateCompositeCollection(trees);
		}

		private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
		{
			var collection = new CompositeCollection();
			// "Any" goes first as a plain TreeViewItem. Selecting it gives a NewValue that is not
			// a TreeStructuredEntityViewModel, so the selection handler sets the rule's Geofence
			// to null.
			collection.Add(new TreeViewItem { Header = "Any" });

			foreach (var o in objects)
			{
				collection.Add(o);
			}

			return collection;
		}

		private void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as CommsMonitoringRule;
			var selectedGeofence = e.NewValue as TreeStructuredEntityViewModel<Geofence>;

			if (selectedGeofence != null)
			{
				rule.Geofence = selectedGeofence.Entity;
			}
			else
			{
				rule.Geofence = null;
			}
		}

		private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// Refreshing the grid's default collection view re-runs any filter and sort on it, so
			// the rows shown match the checkbox's new state.
			CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
		}
	}
}
