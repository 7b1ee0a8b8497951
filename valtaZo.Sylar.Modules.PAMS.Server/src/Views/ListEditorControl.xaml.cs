/*
 * Hosts a list editor whose DataContext must be an IListEditorPresentationModel, telling it about
 * load (with the parent window) and unload. Row handlers activate an entity on double-click,
 * select on right-click and scroll selected rows into view, while the toolbar, context menu and
 * name-change event are exposed to hosts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using static valtaZo.Sylar.Infrastructure.Commands;
using Microsoft.Practices.ServiceLocation;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for ListEditorControl.xaml
	/// </summary>
	public partial class ListEditorControl : System.Windows.Controls.UserControl
	{
		public ListEditorControl()
		{
			InitializeComponent();
			Loaded += View_Loaded;
			Unloaded += View_Unloaded;
		}

		private void View_Loaded(object sender, RoutedEventArgs e)
		{
			var window = this.GetParentWindow();
			// Model is read from DataContext here, so the DataContext must already be set when
			// Loaded fires.
			Model.ViewLoaded(window);
		}
		private void View_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		#region identical code copied from MasterDataEditor.xaml.cs
		private void ListViewItem_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			var entity = ((FrameworkElement)sender).DataContext as ListEntityBase;
			ActivateCommand.Execute(entity, this);
		}

		private void ListViewItem_MouseRightButtonDown(object sender, MouseEventArgs e)
		{
			var item = sender as ListViewItem;
			if (item != null)
			{
				// Selecting before the context menu opens makes menu commands act on the clicked
				// row.
				item.IsSelected = true;
				e.Handled = true;
			}
		}

		private void ListViewItem_Selected(object sender, RoutedEventArgs e)
		{
			var lbi = e.Source as ListViewItem;
			if (lbi != null)
			{
				lbi.BringIntoView();
			}
		}

		private IListEditorPresentationModel Model
		{
			get { return DataContext as IListEditorPresentationModel; }
			set { DataContext = value; }
		}

		public ToolBar ListToolBar
		{
			get
			{
				// Forces the template to be built so FindName can locate the toolbar before first
				// render.
				ApplyTemplate();
				return Template.FindName("_listToolBar", this) as ToolBar;
			}
		}

		public ContextMenu ListContextMenu
		{
			get { return FindResource("listContextMenu") as ContextMenu; }
		}


		#endregion identical code copied from MasterDataEditor.xaml.cs

		public event EventHandler<System.Windows.Controls.TextChangedEventArgs> ListEditorNameChanged;
		private void Name_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			// The text box is passed on as sender, not this control.
			ListEditorNameChanged?.Invoke(sender, e);
		}
	}
}
