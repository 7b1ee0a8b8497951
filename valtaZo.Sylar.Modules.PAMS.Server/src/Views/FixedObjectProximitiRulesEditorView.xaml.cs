/*
 * Code-behind for the fixed-object proximity rules editor. Unity injects the view model through
 * the Model property, which stores it as the DataContext. Loading and unloading the control
 * forward to the model's ViewLoaded and ViewUnloaded, so the model copies master data when the
 * view is shown and may offer to commit when it is hidden. Grid cell handlers write combo box
 * selections straight onto the row's rule and keep only one of Device1 and DeviceType1 set.
 * Pressing Delete in a cell clears the property named in that cell's Tag.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Views;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for FixedObjectProximitiRulesEditorView.xaml
	/// </summary>
	internal partial class FixedObjectProximitiRulesEditorView : UserControl, IProvideHeader
	{
		public FixedObjectProximitiRulesEditorView()
		{
			InitializeComponent();

			Loaded += FixedObjectProximitiRulesEditorView_Loaded;
			Unloaded += FixedObjectProximitiRulesEditorView_Unloaded;
		}

		void FixedObjectProximitiRulesEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			// The parent window becomes the owner of the uncommitted-changes prompt that the model
			// may show on unload.
			Model.ViewLoaded(this.GetParentWindow());
		}

		void FixedObjectProximitiRulesEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		/// <summary>
		/// Model exposed as property for ease of consumption with <see cref="DependencyAttribute"/>.
		/// </summary>
		[Dependency]
		public FixedObjectProximitiRulesEditorViewModel Model
		{
			// The getter yields null whenever the DataContext is not this view model type, and
			// then the Loaded and Unloaded handlers would throw.
			get { return this.DataContext as FixedObjectProximitiRulesEditorViewModel; }
			set { DataContext = value; }
		}

		#region IProvideHeader

		public object HeaderInfo
		{
			get { return "Fixed object proximiti rules"; }
		}

		#endregion

		#region Event handlers

		private void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			// Each cell's DataContext is its row's rule, and its Tag holds a property name on that
			// rule, such as "Device1".
			var rule = (sender as FrameworkElement).DataContext as FixedObjectProximitiRule;
			string propertyName = (sender as FrameworkElement).Tag as string;

			if (e.Key == Key.Delete)
			{
				ClearProperty(rule, propertyName);
				e.Handled = true;
			}
		}

		private void ClearProperty(object obj, string propertyName)
		{
			// The property is resolved by name through reflection and set to null. It must exist
			// on the rule's runtime type and accept null, or the call fails.
			System.Reflection.PropertyInfo prop = obj.GetType().GetProperty(propertyName);
			prop.SetValue(obj, null, null);
		}

		/// <summary>
		/// Handler for the <see cref="SelectionChangedEvent"/> in the <see cref="ComboBox"/>
		/// containing the <see cref="Device"/> names.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as FixedObjectProximitiRule;

			if (rule == null)
			{
				return;
			}

			if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
			{
				// Picking a specific device clears any device type, so the rule ends up targeting
				// one or the other.
				rule.Device1 = e.AddedItems.OfType<Device>().First();
				rule.DeviceType1 = null;
			}
			else
			{
				// An empty selection, or one holding no Device, clears Device1 and leaves
				// DeviceType1 unchanged.
				rule.Device1 = null;
			}
		}

		private void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as FixedObjectProximitiRule;

			if (rule == null)
			{
				return;
			}

			if (e.AddedItems != null && e.AddedItems.OfType<DeviceType>().Any())
			{
				// This mirrors the device handler: choosing a type drops the specific device.
				rule.Device1 = null;
				rule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
			}
			else
			{
				rule.DeviceType1 = null;
			}
		}

		private void _fixedObjectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var rule = (e.Source as FrameworkElement).DataContext as FixedObjectProximitiRule;

			if (rule == null)
			{
				return;
			}

			// The first FixedObject among the added items wins. Clearing the selection sets the
			// rule's FixedObject to null.
			if (e.AddedItems != null && e.AddedItems.OfType<FixedObject>().Any())
			{
				rule.FixedObject = e.AddedItems.OfType<FixedObject>().First();
			}
			else
			{
				rule.FixedObject = null;
			}
		}

		/// <summary>
		/// Called when the state of the CheckBox is changed.
		/// </summary>
		private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// HACK: Refresh view to ensure that the enabled filter is set.
			CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
		}

		#endregion
	}
}
