/*
 * Tree view control shared by the master-data editors. It forwards selection, double-click
 * activation, load and unload to the ITreeEditorViewModel in its DataContext. It also runs drag
 * and drop by remembering the dragged item and asking the model whether a drop target accepts it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public partial class TreeEditorControl
    {
        /// <summary>
        /// The drop handlers read this field rather than the drag payload, so it must be set before
        /// DoDragDrop starts.
        /// </summary>
        private object _draggedObject;

        public TreeEditorControl()
        {
            InitializeComponent();
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());
        }

        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Model.SelectedItem = e.NewValue;
        }

        void Entity_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // A drag starts on every left button press. DoDragDrop does not return until the drop
            // finishes or is cancelled.
            _draggedObject = ((FrameworkElement)sender).DataContext;

            DragDrop.DoDragDrop(sender as DependencyObject, _draggedObject, DragDropEffects.Move);
            _draggedObject = null;
        }
        void TreeViewItem_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var tvi = sender as TreeViewItem;
            if (!tvi.IsSelected)
            {
                return;
            }

            Model.OnItemActivated(tvi.DataContext);
            e.Handled = true;
        }

        /// <summary>
        /// Selecting on right click lets the context menu act on the clicked item. Handled stops
        /// the event bubbling up to parent items.
        /// </summary>
        void TreeViewItem_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            var treeViewItem = sender as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Selected bubbles through the ancestors, so e.Source is used to scroll the item that was
        /// actually selected into view.
        /// </summary>
        void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
            var treeViewItem = e.Source as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.BringIntoView();
            }
        }

        /// <summary>
        /// A null target or one the model rejects shows the no-drop cursor.
        /// </summary>
        void _DragEnter(object sender, DragEventArgs e)
        {
            var targetData = (sender as FrameworkElement).DataContext;

            if (targetData != null && Model.CanDrop(_draggedObject, targetData))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }

        void _Drop(object sender, DragEventArgs e)
        {
            var targetData = (sender as FrameworkElement).DataContext;

            // CanDrop is checked again because Drop can arrive on an element whose DragEnter was
            // never handled.
            if (Model.CanDrop(_draggedObject, targetData))
            {
                Model.Drop(_draggedObject, targetData);
            }

            e.Handled = true;
        }

        private ITreeEditorViewModel Model
        {
            get { return DataContext as ITreeEditorViewModel; }
            set { DataContext = value; }
        }

        public ToolBar ListToolBar
        {
            get
            {
                // ApplyTemplate makes sure the template exists, so FindName can find the toolbar
                // even before the control is shown.
                ApplyTemplate();
                return Template.FindName("_listToolBar", this) as ToolBar;
            }
        }


        public ContextMenu ListContextMenu
        {
            // FindResource throws if the key is not found in the control, its ancestors or the
            // application.
            get { return FindResource("listContextMenu") as ContextMenu; }
        }
    }
}
