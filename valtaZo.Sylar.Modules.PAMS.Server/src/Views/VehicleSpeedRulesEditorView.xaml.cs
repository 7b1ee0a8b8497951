/*
 * Code-behind for the speed limit rules editor. Unity injects the view model, which becomes the
 * DataContext and receives the view's Loaded and Unloaded notifications. Grid events edit the
 * bound SpeedLimitRule. Device and device type choices go through static setters on the view
 * model, and Delete nulls a property named by a Tag. A geofence tree sets the geofence. When the
 * speed limit changes, both severity triggers are reset from it. The high-severity trigger box
 * lists 1% to 50% above the limit in the site's speed unit.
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
	/// Interaction logic for VehicleSpeedRulesEditorView.xaml
	/// </summary>
	internal partial class VehicleSpeedRulesEditorView : IProvideHeader
	{
		public VehicleSpeedRulesEditorView()
		{
			InitializeComponent();
			Loaded += VehicleSpeedRulesEditorView_Loaded;
			Unloaded += VehicleSpeedRulesEditorView_Unloaded;
		}

		/// <summary>
		/// The injected view model lives only as the DataContext, so the getter returns null if the
		/// DataContext holds another type.
		/// </summary>
		[Dependency]
		public VehicleSpeedRulesEditorViewModel Model
		{
			get { return DataContext as VehicleSpeedRulesEditorViewModel; }
			set { DataContext = value; }
		}

		/// <summary>
		/// Hands the view model the result of GetParentWindow for this view.
		/// </summary>
		void VehicleSpeedRulesEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded(this.GetParentWindow());
		}

		void VehicleSpeedRulesEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		#region IProvideHeader Members

		public object HeaderInfo
		{
			get { return "Speed limit rules"; }
		}

		#endregion

		/// <summary>
		/// Delete nulls the property named in the sender's Tag on the row's rule and marks the key
		/// handled. Other keys pass through.
		/// </summary>
		void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			var rule = (sender as FrameworkElement).DataContext as SpeedLimitRule;
			var propertyName = (sender as FrameworkElement).Tag as string;

			if (e.Key == Key.Delete)
			{
				ClearProperty(rule, propertyName);
				e.Handled = true;
			}
		}

		/// <summary>
		/// By reflection, so the Tag must name a public property of the rule exactly, and that
		/// property must accept null.
		/// </summary>
		void ClearProperty(Object obj, String propertyName)
		{
			obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
		}

		void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as SpeedLimitRule;

			if (rule == null)
			{
				return;
			}

			// With no Device among the added items, FirstOrDefault yields null, and that null is
			// passed on to SetDevice1.
			Device selectedItem = e.AddedItems?.OfType<Device>().FirstOrDefault();

			VehicleSpeedRulesEditorViewModel.SetDevice1(rule, selectedItem);
		}

		void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as SpeedLimitRule;

			if (rule == null)
			{
				return;
			}

			// As with devices, a selection without a DeviceType passes null to SetDeviceType1.
			DeviceType selectedItem = e.AddedItems?.OfType<DeviceType>().FirstOrDefault();

			VehicleSpeedRulesEditorViewModel.SetDeviceType1(rule, selectedItem);
		}

		void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			var treeViewItems = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);

			(sender as TreeView).ItemsSource = CreateCompositeCollection(treeViewItems);
		}

		CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
		{
			var compositeCollection = new CompositeCollection();

			// The "Any" entry is a plain TreeViewItem, so selecting it fails the
			// TreeStructuredEntityViewModel cast and clears Geofence.
			compositeCollection.Add(new TreeViewItem() { Header = "Any" });

			foreach (var item in objects) compositeCollection.Add(item);

			return compositeCollection;
		}

		void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as SpeedLimitRule;
			var item = (e.NewValue as TreeStructuredEntityViewModel<Geofence>);

			if (item != null) rule.Geofence = item.Entity;
			else rule.Geofence = null;
		}

		void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// Refresh re-runs any filter or sort on the grid's default view.
			CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
		}

		/// <summary>
		/// SourceUpdated fires after the binding writes the new limit to the rule. The triggers are
		/// set from that limit and overwrite any earlier choice. For a limit of 100 they become 110
		/// and 115, and a null limit gives null triggers.
		/// </summary>
		void SpeedLimitTextBox_SourceUpdated(object sender, DataTransferEventArgs e)
		{
			var obj = (sender as FrameworkElement).DataContext as SpeedLimitRule;

			if (obj != null)
			{
				obj.HighSeverityTrigger = 1.1 * obj.SpeedLimit;
				obj.UrgentSeverityTrigger = 1.15 * obj.SpeedLimit;
			}
		}

		void HighSeverityTriggerComboBox_DropDownOpened(object sender, EventArgs e)
		{
			var comboBox = sender as ComboBox;

			// The box is cleared first because this handler refills it every time the drop-down
			// opens.
			comboBox.Items.Clear();

			var speedLimitRule = comboBox.DataContext as SpeedLimitRule;

			// Each entry scales the limit by 1 + i/100, and a null limit counts as 0. The result
			// is converted from the base unit, so a limit of 20 at i = 10 gives 22 base units
			// before conversion. The converted speed is stored as the item's DataContext.
			for (var i = 1; i <= 50; i++)
			{
				var speed = Root.Instance.ActiveSite.UnitOfSpeed.ConvertFromBaseUnit(((1 + i / 100.0) * speedLimitRule.SpeedLimit).GetValueOrDefault());

				var item = new ComboBoxItem
				{
					Content = $"{i.ToString()}% - {speed:F1} {Root.Instance.ActiveSite.UnitOfSpeed.Abbreviation}",
					DataContext = speed
				};

				comboBox.Items.Add(item);
			}
		}
	}
}
