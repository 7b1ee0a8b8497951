/*
 * Code-behind for the vehicle exclusion rules editor. Unity injects the view model, which becomes
 * the DataContext and receives the view's Loaded and Unloaded notifications. Events from the rule
 * grid write straight into the bound rule. Delete nulls the property named by a control's Tag, the
 * two device boxes set Device1 and Device2, and the geofence tree sets or clears Geofence below an
 * "Any" entry. The disabled-items check box refreshes the grid's default view.
 */
using System;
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
	/// Interaction logic for VehicleExclusionRulesEditorView.xaml
	/// </summary>
	internal partial class VehicleExclusionRulesEditorView : IProvideHeader
	{
		public VehicleExclusionRulesEditorView()
		{
			InitializeComponent();
			Loaded += VehicleExclusionRulesEditorView_Loaded;
			Unloaded += VehicleExclusionRulesEditorView_Unloaded;
		}

		/// <summary>
		/// The injected view model is kept only as the DataContext, so the getter returns null if
		/// the DataContext is replaced with another type.
		/// </summary>
		[Dependency]
		public VehicleExclusionRulesEditorViewModel Model
		{
			get { return DataContext as VehicleExclusionRulesEditorViewModel; }
			set { DataContext = value; }
		}

		/// <summary>
		/// Hands the view model the result of GetParentWindow for this view.
		/// </summary>
		void VehicleExclusionRulesEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded(this.GetParentWindow());
		}

		void VehicleExclusionRulesEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		#region IProvideHeader Members

		public object HeaderInfo
		{
			get { return "Exclusion rules"; }
		}

		#endregion


		/// <summary>
		/// On Delete, the property named in the sender's Tag is set to null on the row's rule, and
		/// the key is marked handled. Other keys are ignored.
		/// </summary>
		void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			var rule = (sender as FrameworkElement).DataContext as ExclusionRule;
			var propertyName = (sender as FrameworkElement).Tag as string;

			if (e.Key == Key.Delete)
			{
				ClearProperty(rule, propertyName);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Reflection requires the Tag to match a public property name exactly, and that property
		/// must accept null.
		/// </summary>
		void ClearProperty(Object obj, String propertyName)
		{
			obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
		}

		void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The event's Source may not be bound to a rule, and then the handler returns without
			// changes.
			var rule = (e.Source as FrameworkElement).DataContext as ExclusionRule;

			if (rule == null)
			{
				return;
			}

			// Choosing a Device for the first slot also clears DeviceType1. A selection without a
			// Device sets Device1 to null and leaves DeviceType1 as it is.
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

		void _device2ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as ExclusionRule;

			if (rule == null)
			{
				return;
			}

			// Unlike the first slot, the second slot has no device type to clear, so only Device2
			// changes.
			if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
			{
				rule.Device2 = e.AddedItems.OfType<Device>().First();
			}
			else
			{
				rule.Device2 = null;
			}
		}


		void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			// The geofence trees are rebuilt from master data on every load of the tree.
			var treeViewItems = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);

			(sender as TreeView).ItemsSource = CreateCompositeCollection(treeViewItems);
		}

		CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
		{
			var compositeCollection = new CompositeCollection();

			// The "Any" entry is not a TreeStructuredEntityViewModel, so choosing it sends null
			// down the else branch of SelectedItemChanged and clears Geofence.
			compositeCollection.Add(new TreeViewItem() { Header = "Any" });

			foreach (var item in objects) compositeCollection.Add(item);

			return compositeCollection;
		}

		void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as ExclusionRule;
			var item = (e.NewValue as TreeStructuredEntityViewModel<Geofence>);

			if (item != null) rule.Geofence = item.Entity;
			else rule.Geofence = null;
		}

		void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// Refresh makes the default view re-run any filter or sort over the rules.
			CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
		}
	}
}
