/*
 * Code-behind for the software version checks editor, a WPF control whose view model is injected
 * through Model and becomes its DataContext. Loading calls the view model's ViewLoaded and
 * installs a filter on the grid's default collection view that hides disabled, unchanged rows
 * unless the check box is ticked; clicking the box refreshes the view. A row may name a device or
 * a device type: choosing one in its combo box clears the other, and clearing a combo box resets
 * only its own property. Pressing Delete on an element sets the row property named by its Tag to
 * null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>Interaction logic for RequiredVersionsEditorView.xaml </summary>
	partial class RequiredVersionsEditorView : UserControl, IProvideHeader
	{
		#region Constructors (1)

		/// <summary>Initialize instance.</summary>
		public RequiredVersionsEditorView()
		{
			InitializeComponent();
			Loaded += RequiredVersionsEditorView_Loaded;
			Unloaded += RequiredVersionsEditorView_Unloaded;
		}

		#endregion Constructors

		#region Properties (2)

		/// <summary>Gets/sets view model instance.</summary>
		[Dependency]
		public RequiredVersionsEditorViewModel Model
		{
			get => DataContext as RequiredVersionsEditorViewModel;
			set => DataContext = value;
		}
		public object HeaderInfo => "Software version checks";

		#endregion Properties

		#region Event Handlers (5)

		/// <summary>View has been loaded. Register event handlers.</summary>
		private void RequiredVersionsEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			// Model must already be set, because it is read from DataContext.
			Model.ViewLoaded(this.GetParentWindow());

			// Register filter on source
			CollectionViewSource.GetDefaultView(_requiredVersionsDataGrid.ItemsSource).Filter = o =>
			{
				var item = o as RequiredVersion;
				bool showDisabledItems = _showDisabledItemsCheckBox.IsChecked.GetValueOrDefault();
				// A row stays visible if it has been edited, is enabled, or the box is ticked (an
				// indeterminate box counts as false).
				return item.IsChanged || item.IsEnabled || showDisabledItems;
			};
		}

		/// <summary>View has been unloaded. Unregister event handlers.</summary>
		private void RequiredVersionsEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		#endregion Event Handlers

		#region Methods (7)

		// Private Methods (7) 

		private void ClearProperty(object obj, string propertyName)
		{
			// The property named by Tag must exist on the runtime type, or GetProperty returns
			// null and the call throws.
			obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
		}

		/// <summary>Device selection has changed.</summary>
		private void _deviceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The row comes from the DataContext of the event source; events from elements without
			// a RequiredVersion are ignored.
			var item = (e.Source as FrameworkElement).DataContext as RequiredVersion;

			if (item == null)
			{
				return;
			}

			// Picking a device sets Device and clears DeviceType. If the selection is cleared and
			// AddedItems holds no Device, only Device becomes null and DeviceType stays as it was.
			if ((e.AddedItems != null) && e.AddedItems.OfType<Device>().Any())
			{
				item.Device = e.AddedItems.OfType<Device>().First();
				item.DeviceType = null;
			}
			else
				item.Device = null;
		}

		/// <summary>Device type selection has changed.</summary>
		private void _deviceTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var item = (e.Source as FrameworkElement).DataContext as RequiredVersion;

			if (item == null)
			{
				return;
			}

			if ((e.AddedItems != null) && e.AddedItems.OfType<DeviceType>().Any())
			{
				// This mirrors the device handler: choosing a type clears any device, so a row
				// never holds both.
				item.Device = null;
				item.DeviceType = e.AddedItems.OfType<DeviceType>().First();
			}
			else
				item.DeviceType = null;
		}

		/// <summary>A key has been pressed on the user interface element. Requires: Tag = name of property</summary>
		private void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			var item = (sender as FrameworkElement).DataContext as RequiredVersion;
			var propertyName = (sender as FrameworkElement).Tag as string;

			// Only Delete is handled and marked as done; other keys pass through.
			if (e.Key == Key.Delete)
			{
				ClearProperty(item, propertyName);
				e.Handled = true;
			}
		}

		private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// Runs the filter again for every row so the new check box state takes effect.
			CollectionViewSource.GetDefaultView(_requiredVersionsDataGrid.ItemsSource).Refresh();
		}

		#endregion Methods

		#region Other Members (2)

		// Event Handlers (2) 

		/// <summary>Close drop-down menu when a tree view item has been selected.</summary>
		private void DropDownButton_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			(sender as DropDownButton).IsOpen = false;
		}

		#endregion Other Members
	}
}
