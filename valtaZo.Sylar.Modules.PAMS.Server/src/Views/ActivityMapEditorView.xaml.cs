/*
 * Code-behind for a view that edits activity map rules. Load and unload are forwarded to the view
 * model, and load passes the parent window. Row controls write straight into the rule found in
 * their DataContext. Device1 and DeviceType1 are kept from both being set by one selection, and
 * the Delete key clears a property by name. The activity tree is rebuilt from master data whenever
 * it loads, and its first entry is "Any".
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;

	using valtaZo.Sylar.Common;
	using valtaZo.Sylar.Infrastructure;
	using Microsoft.Practices.Unity;

	internal partial class ActivityMapEditorView : UserControl, IProvideHeader
	{
		public ActivityMapEditorView()
		{
			InitializeComponent();
			Loaded += ActivityMapEditorView_Loaded;
			Unloaded += ActivityMapEditorView_Unloaded;
		}

		private void ActivityMapEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded(this.GetParentWindow());
		}

		private void ActivityMapEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The rule is the DataContext of the row control that raised the event. A control not
			// bound to a rule is ignored.
			var selectedRule = (e.Source as FrameworkElement).DataContext as ActivityMapRule;
			if (selectedRule == null)
			{
				return;
			}
			// Picking a device clears DeviceType1, so this selection leaves the rule aimed at one
			// device and not a device type. An empty or non-device selection clears only Device1.
			if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
			{
				selectedRule.Device1 = e.AddedItems.OfType<Device>().First();
				selectedRule.DeviceType1 = null;
			}
			else
				selectedRule.Device1 = null;
		}

		private void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var selectedRule = (e.Source as FrameworkElement).DataContext as ActivityMapRule;
			if (selectedRule == null)
			{
				return;
			}
			if (e.AddedItems != null && e.AddedItems.OfType<DeviceType>().Any())
			{
				// Picking a device type clears Device1, which mirrors the device handler above.
				selectedRule.Device1 = null;
				selectedRule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
			}
			else
				selectedRule.DeviceType1 = null;
		}

		private void _activityDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var selectedRule = (e.Source as FrameworkElement).DataContext as ActivityMapRule;
			var newValue = e.NewValue as TreeStructuredEntityViewModel<Activity>;

			// The leading "Any" TreeViewItem is not a TreeStructuredEntityViewModel, so selecting
			// it gives a null newValue and clears Activity.
			if (newValue != null)
				selectedRule.Activity = newValue.Entity;
			else
				selectedRule.Activity = null;
		}

		private void Rule_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			var selectedRule = (sender as FrameworkElement).DataContext as ActivityMapRule;
			// Tag holds the name of the rule property that Delete should clear.
			var property = (sender as FrameworkElement).Tag as string;

			if (e.Key == Key.Delete)
			{
				ClearProperty(selectedRule, property);
				e.Handled = true;
			}
		}

		private void ClearProperty(object obj, string propertyName)
		{
			// Reflection looks the name up on the object's runtime type. The name must be a public
			// property with a setter that accepts null.
			obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
		}

		private void _activityDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			// The trees are rebuilt from the current master data activities on each load of the
			// tree control.
			var trees = TreeStructuredEntityViewModel<Activity>.BuildTrees(ServerRoot.Instance.MasterData.Activities);
			(sender as TreeView).ItemsSource = CreateCompositeCollection(trees);
		}

		private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
		{
			var col = new CompositeCollection();
			// This entry is placed before every activity tree. Selecting it resets the rule's
			// Activity to null.
			col.Add(new TreeViewItem() { Header = "Any" });

			foreach (var obj in objects)
				col.Add(obj);

			return col;
		}

		/// <summary>
		/// Unity injects the view model through this property, and it is stored as the DataContext
		/// that the XAML bindings use. The getter returns null while DataContext holds anything
		/// else.
		/// </summary>
		[Dependency]
		public ActivityMapEditorViewModel Model
		{
			get
			{
				return DataContext as ActivityMapEditorViewModel;
			}
			set
			{
				DataContext = value;
			}
		}

		/// <summary>
		/// The header text supplied through IProvideHeader.
		/// </summary>
		public object HeaderInfo
		{
			get { return "Activity map"; }
		}
	}
}
