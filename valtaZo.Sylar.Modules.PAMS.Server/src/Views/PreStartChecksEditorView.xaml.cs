/*
 * Code-behind for the pre-start checks editor, a WPF control whose view model is injected through
 * the Model property and used as its DataContext. On load it calls the view model's ViewLoaded and
 * installs a filter on the data grid's default collection view, and the show-disabled check box
 * refreshes that view so the filter runs again. Pressing Delete on an element sets the check's
 * property named by the element's Tag to null. The defect drop-down gets a tree built from the
 * view model's defects, with a "None" entry at the top, and choosing a node sets or clears the
 * check's Defect.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Xceed.Wpf.Toolkit;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>Interaction logic for PreStartChecksEditorView.xaml </summary>
	partial class PreStartChecksEditorView : UserControl, IProvideHeader
	{
		#region Constructors (1)

		/// <summary>Initialize instance.</summary>
		public PreStartChecksEditorView()
		{
			InitializeComponent();
			Loaded += PreStartChecksEditorView_Loaded;
			Unloaded += PreStartChecksEditorView_Unloaded;
		}

		#endregion Constructors

		#region Properties (2)

		/// <summary>Gets/sets view model instance.</summary>
		[Dependency]
		public PreStartChecksEditorViewModel Model
		{
			get => DataContext as PreStartChecksEditorViewModel;
			set => DataContext = value;
		}
		public object HeaderInfo => "Pre-start checks";

		#endregion Properties

		#region Event Handlers (2)

		/// <summary>View has been loaded. Register event handlers.</summary>
		private void PreStartChecksEditorView_Loaded(object sender, RoutedEventArgs e)
		{
			// Model is read from DataContext, so the injected view model must be in place before
			// the control loads.
			Model.ViewLoaded(this.GetParentWindow());

			// Register filter on source
			CollectionViewSource.GetDefaultView(_entitiesDataGrid.ItemsSource).Filter = target =>
			{
				var item = target as PreStartCheck;
				bool showDisabledItems = _showDisabledItemsCheckBox.IsChecked.GetValueOrDefault();
				// An item is shown if it has unsaved changes, is enabled, or the check box is
				// ticked; an unchecked or indeterminate box counts as false. For example, a
				// disabled and unchanged check is hidden until the box is ticked, while a check
				// just disabled but not yet saved stays visible.
				return item.IsChanged || item.IsEnabled || showDisabledItems;
			};
		}

		/// <summary>View has been unloaded. Unregister event handlers.</summary>
		private void PreStartChecksEditorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		#endregion Event Handlers

		#region Methods (9)

		// Private Methods (9) 

		private void ClearProperty(object obj, string propertyName)
		{
			// The property must exist on the object's runtime type, or GetProperty returns null
			// and the call throws; the property is set to null.
			obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
		}

		/// <summary>A key has been pressed on the user interface element. Requires: Tag = name of property</summary>
		private void Rule_KeyDown(object sender, KeyEventArgs e)
		{
			var item = (sender as FrameworkElement).DataContext as PreStartCheck;
			var propertyName = (sender as FrameworkElement).Tag as string;

			// Only the Delete key is handled; other keys keep their normal behaviour.
			if (e.Key == Key.Delete)
			{
				ClearProperty(item, propertyName);
				e.Handled = true;
			}
		}

		private void _defectDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			// Builds tree nodes from the view model's defect list.
			IEnumerable<TreeStructuredEntityViewModel<PredefinedDefect>> trees = TreeStructuredEntityViewModel<PredefinedDefect>.BuildTrees(Model.Defects);
			(sender as TreeView).ItemsSource = CreateCompositeCollection(trees);
		}

		private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
		{
			var result = new CompositeCollection();
			// The placeholder item is not a tree node, so selecting it falls into the default
			// branch below and clears the defect.
			result.Add(new TreeViewItem { Header = "None" });

			foreach (var obj in objects) result.Add(obj);

			return result;
		}

		private void _defectDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// The row's DataContext is the pre-start check that is being edited.
			var item = (e.Source as FrameworkElement).DataContext as PreStartCheck;

			switch (e.NewValue)
			{
				// A tree node wraps a defect, and its Entity becomes the check's defect.
				case TreeStructuredEntityViewModel<PredefinedDefect> treeItem:
					item.Defect = treeItem.Entity;
					break;

				default:
					item.Defect = null;
					break;
			}
		}

		private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
		{
			// The filter reads the check box each time it runs, so refreshing the view applies the
			// new setting to every row.
			CollectionViewSource.GetDefaultView(_entitiesDataGrid.ItemsSource).Refresh();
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
