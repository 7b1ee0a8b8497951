/*
 * Code-behind for the target payload rules editor. Unity injects the view model, which becomes the
 * DataContext, and the view's Loaded and Unloaded events are forwarded to it. Control events in
 * the grid then edit the row's rule directly. The Delete key clears the property named in a
 * control's Tag, picking a device sets Device1, and the material tree picker sets or clears
 * Material. The show-disabled check box refreshes the grid's view.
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
	/// Interaction logic for TargetPaylodRulesEditorView.xaml
	/// </summary>
	internal partial class TargetPayloadRulesEditorView : IProvideHeader
	{
		public TargetPayloadRulesEditorView()
		{
			InitializeComponent();
			Loaded += TargetPayloadRulesEditorView_Loaded;
			Unloaded += TargetPayloadRulesEditorView_Unloaded;
		}

		/// <summary>
		/// Unity injects the view model through this property, and the setter stores it only as the
		/// DataContext. The getter returns null if the DataContext holds another type.
		/// </summary>
		[Dependency]
		public TargetpayloadRulesEditorViewModel Model
		{
			get { return DataContext as TargetpayloadRulesEditorViewModel; }
			set { DataContext = value; }
		}

		public object HeaderInfo => "Target payload rules";

		/// <summary>
		/// Hands the view model the result of GetParentWindow for this view.
		/// </summary>
		void TargetPayloadRulesEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded(this.GetParentWindow());
		}

		void TargetPayloadRulesEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		/// <summary>
		/// Cells share this handler, and each cell's Tag names a property of the row's rule. Delete
		/// sets that property to null and marks the key handled so the control does not process it
		/// too. Other keys pass through untouched.
		/// </summary>
		void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			var rule = (sender as FrameworkElement).DataContext as TargetPayloadRule;
			var propertyName = (sender as FrameworkElement).Tag as string;

			if (e.Key == Key.Delete)
			{
				ClearProperty(rule, propertyName);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Works by reflection, so the Tag must match a public property name on the rule exactly,
		/// and that property must accept null.
		/// </summary>
		void ClearProperty(Object obj, String propertyName)
		{
			obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
		}

		void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as TargetPayloadRule;

			// The event can come from an element that is not bound to a rule, and then nothing
			// changes.
			if (rule == null)
			{
				return;
			}

			// When a Device is added, it becomes Device1 and DeviceType1 is cleared. A selection
			// with no Device, such as a cleared box, sets Device1 to null and leaves DeviceType1
			// as it is.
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

		void _materialDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			// Rebuilds the material trees from master data each time the tree loads.
			var treeViewItems = TreeStructuredEntityViewModel<Material>.BuildTrees(ServerRoot.Instance.MasterData.Materials);

			(sender as TreeView).ItemsSource = CreateCompositeCollection(treeViewItems);
		}

		CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
		{
			var compositeCollection = new CompositeCollection();

			// The "Any" entry is a plain TreeViewItem, not a TreeStructuredEntityViewModel.
			// Selecting it therefore takes the null branch in SelectedItemChanged and clears
			// Material.
			compositeCollection.Add(new TreeViewItem() { Header = "Any" });

			foreach (var item in objects) compositeCollection.Add(item);

			return compositeCollection;
		}

		void _materialDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as TargetPayloadRule;
			var item = (e.NewValue as TreeStructuredEntityViewModel<Material>);

			if (item != null) rule.Material = item.Entity;
			else rule.Material = null;
		}

		void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// Refreshing the default collection view re-runs any filter or sort on the grid's
			// items.
			CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
		}
	}
}
