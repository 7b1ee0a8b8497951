using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    /// <summary>
    /// Interaction logic for LoadCycleHistoryEditorView.xaml
    /// </summary>
    [ViewSortHint("20")]
    internal partial class LoadCycleHistoryEditorView : UserControl, IProvideHeader
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCycleHistoryEditorView"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public LoadCycleHistoryEditorView(IUnityContainer container, IEventAggregator eventAggregator)
        {
            InitializeComponent();

            // Instantiate the date filter picker and embed it in the layout
            Common.DateShiftPickerView dateShiftPickerView = container.Resolve<Common.DateShiftPickerView>();
            _dateShiftPickerContentControl.Content = dateShiftPickerView;

            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
            
            // Set heights
            _dataRowHeight = (double)Resources["DataRowHeight"];
            _columnHeaderHeight = (double)Resources["ColumnManagerRowHeight"];
        }

        #endregion

        /// <summary>
        /// Called when a view loads. Hooks up required event handler to the model.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void View_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Parent == null) return;

            Model.ViewLoaded(this.GetParentWindow());

            Model.PropertyChanged += Model_PropertyChanged;

            // Hook into the expansion/collapse of sub groups
            _loadCyclesItemsControl.SortDirectionChanging += _loadCyclesItemsControl_SortDirectionChanging;
            _loadCyclesItemsControl.GroupCollapsed += _loadCyclesItemsControl_GroupExpandedOrCollapsed;
            _loadCyclesItemsControl.GroupExpanded += _loadCyclesItemsControl_GroupExpandedOrCollapsed;
            _loadCyclesItemsControl.MouseLeave += LoadCycleHistoryEditorView_MouseLeave;

            TriggerErrorScrollVisibility();
            _loadCyclesItemsControl.SizeChanged += _loadCyclesItemsControl_SizeChanged;
            Model.LoadCycles.CollectionChanged += LoadCycleHistoryEditorView_CollectionChanged;
        }

        /// <summary>
        /// Called when a view unloads. Releases the event handers from the model.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void View_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Model.ViewUnloaded();

            Model.PropertyChanged -= Model_PropertyChanged;

            _loadCyclesItemsControl.SortDirectionChanging -= _loadCyclesItemsControl_SortDirectionChanging;
            _loadCyclesItemsControl.GroupCollapsed -= _loadCyclesItemsControl_GroupExpandedOrCollapsed;
            _loadCyclesItemsControl.GroupExpanded -= _loadCyclesItemsControl_GroupExpandedOrCollapsed;
            _loadCyclesItemsControl.MouseLeave -= LoadCycleHistoryEditorView_MouseLeave;
            _loadCyclesItemsControl.SizeChanged -= _loadCyclesItemsControl_SizeChanged;
            Model.LoadCycles.CollectionChanged -= LoadCycleHistoryEditorView_CollectionChanged;
        }

        private void _loadCyclesItemsControl_SortDirectionChanging(object sender, Xceed.Wpf.DataGrid.ColumnSortDirectionChangingEventArgs e)
        {
            // Invoke a delayed update to ensure the sorting has been applied before recalculating the errors
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                OnErrorLoadCyclesChanged();
                Model.ResetGroupBySorting();
            }));
        }

        private void LoadCycleHistoryEditorView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            TriggerErrorScrollVisibility();
        }

        private double _dataRowHeight = 32;
        private double _columnHeaderHeight = 25;
        private double _scrollBarWidth = 17;

        private void _loadCyclesItemsControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            TriggerErrorScrollVisibility();
        }

        private void TriggerErrorScrollVisibility()
        {
            if (totalNumberOfRows * _dataRowHeight <= _loadCyclesItemsControl.ActualHeight - _columnHeaderHeight - _scrollBarWidth)
            {
                errorScroll.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (errorScroll.Visibility == System.Windows.Visibility.Collapsed)
                {
                    errorScroll.Visibility = System.Windows.Visibility.Visible;
                    OnErrorLoadCyclesChanged();
                }
            }
        }

        private void _loadCyclesItemsControl_GroupExpandedOrCollapsed(object sender, Xceed.Wpf.DataGrid.GroupExpansionChangedEventArgs e)
        {
            OnErrorLoadCyclesChanged();
        }

        /// <summary>
        /// Occurs when the sorting of the view model changes.
        /// Evaluates the position offset of errors in order to scroll to the next error.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void SortDescriptionCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Recompute errors positions 
            OnErrorLoadCyclesChanged();
        }

        /// <summary>
        /// Occurs when a property changes in the model.
        /// Validates if the parent errors status of the load cycles need to be recalculated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NumberOfLoadCyclesWithErrors" || e.PropertyName == "GroupByPropertyName")
            {
                // Recompute errors locations
                OnErrorLoadCyclesChanged();
            }
        }

        /// <summary>
        /// Determines the actual position of errors in the control when the view model changes.
        /// </summary>
        private void OnErrorLoadCyclesChanged()
        {
            System.Collections.Generic.List<int> ErrorOffsets = new System.Collections.Generic.List<int>();
            int numberOfOffset = 0;

            if ((_loadCyclesItemsControl.Items.Groups == null) || (_loadCyclesItemsControl.Items.Groups.Count == 0))
            {
                foreach (object loadCycle in _loadCyclesItemsControl.Items)
                {
                    numberOfOffset++;

                    Server.TruckLoadCycle treeViewItem = loadCycle as Server.TruckLoadCycle;
                    if ((treeViewItem != null) && treeViewItem.IsEnabled && (!String.IsNullOrEmpty(treeViewItem.Error)))
                        ErrorOffsets.Add(numberOfOffset);
                }
            }
            else
            {
                foreach (object group in _loadCyclesItemsControl.Items.Groups)
                {
                    numberOfOffset++;
                    System.Windows.Data.CollectionViewGroup collectionViewGroup = group as System.Windows.Data.CollectionViewGroup;
                    if (_loadCyclesItemsControl.IsGroupExpanded(collectionViewGroup))
                    {
                        foreach (object loadCycle in Xceed.Wpf.DataGrid.CollectionViewGroupExtensions.GetItems(collectionViewGroup))
                        {
                            numberOfOffset++;
                            Server.TruckLoadCycle treeViewItem = loadCycle as Server.TruckLoadCycle;
                            if (treeViewItem != null)
                            {
                                if (treeViewItem.IsEnabled && (!String.IsNullOrEmpty(treeViewItem.Error)))
                                    ErrorOffsets.Add(numberOfOffset);
                            }
                            else ErrorOffsets.Add(numberOfOffset);
                        }
                    }
                    else
                    {
                        if (Xceed.Wpf.DataGrid.CollectionViewGroupExtensions.GetItems(collectionViewGroup).Any(lc => !(lc is Server.TruckLoadCycle) || (((Server.TruckLoadCycle)lc).IsEnabled && !String.IsNullOrEmpty(((Server.TruckLoadCycle)lc).Error))))
                            ErrorOffsets.Add(numberOfOffset);
                    }
                }
            }

            totalNumberOfRows = numberOfOffset;
            Model.UpdateErrorOffsets(ErrorOffsets, numberOfOffset);
            TriggerErrorScrollVisibility();
        }

        private int totalNumberOfRows;

        /// <summary>
        /// Occurs when users input stops, for example at the end of a multi click
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void _loadCyclesItemsControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (mouseDown == false)
                _loadCyclesItemsControl.SelectedItems.Clear();
            mouseDown = false;
            firstSelectedIndex = 0;
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when the left mouse button comes up in a load cycle row
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void LoadCycle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mouseDown = false;
            firstSelectedIndex = 0;
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when a load cycle row in the load cycles details bock has been double click
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void LoadCycle_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Server.TruckLoadCycle treeViewItem = (sender as System.Windows.FrameworkElement).DataContext as Server.TruckLoadCycle;
            Infrastructure.Commands.ActivateCommand.Execute(treeViewItem, sender as System.Windows.IInputElement);
        }

        /// <summary> 
        /// Occurs when mose pointer leaves an item in the list.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void LoadCycleHistoryEditorView_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mouseDown = false;
            firstSelectedIndex = 0;
        }

        private bool mouseDown = false;
        private int firstSelectedIndex = 0;

        private System.Collections.Generic.IList<Object> selectedItems = new System.Collections.Generic.List<Object>();

        /// <summary>
        /// Occurs when the left mouse button comes down in a load cycle row
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void DataRow_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mouseDown = true;
            selectedItems.Clear();

            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                if (_loadCyclesItemsControl.SelectedItems.Count > 0)
                {
                    foreach (object selectedItem in _loadCyclesItemsControl.SelectedItems)
                    {
                        selectedItems.Add(selectedItem);
                    }
                }
            }

            object item = _loadCyclesItemsControl.GetItemFromContainer(sender as Xceed.Wpf.DataGrid.DataRow);
            firstSelectedIndex = _loadCyclesItemsControl.Items.IndexOf(item);

            e.Handled = false;
        }

        /// <summary>
        /// Occurs when the mouse movese in a load cycle row
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void LoadCycle_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (mouseDown)
            {
                object item = _loadCyclesItemsControl.GetItemFromContainer(sender as Xceed.Wpf.DataGrid.DataRow);
                int index = _loadCyclesItemsControl.Items.IndexOf(item);
                _loadCyclesItemsControl.SelectedItems.Clear();

                if (index < firstSelectedIndex)
                {
                    for (int i = firstSelectedIndex; i >= index; i--)
                    {
                        _loadCyclesItemsControl.SelectedItems.Add(_loadCyclesItemsControl.Items.GetItemAt(i));
                    }
                }

                if (index > firstSelectedIndex)
                {
                    for (int i = firstSelectedIndex; i <= index; i++)
                    {
                        _loadCyclesItemsControl.SelectedItems.Add(_loadCyclesItemsControl.Items.GetItemAt(i));
                    }
                }

                if (index == firstSelectedIndex)
                {
                    _loadCyclesItemsControl.SelectedItems.Add(item);
                }

                if (selectedItems.Count() > 0)
                {
                    foreach (object selectedItem in selectedItems)
                    {
                        _loadCyclesItemsControl.SelectedItems.Add(selectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the left mouse button comes up in a load cycle row (always gets called before LoadCycle_MouseLeftButtonUp).
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void LoadCycle_PreviewMouseUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (mouseDown)
            {
                mouseDown = false;
                firstSelectedIndex = 0;

                e.Handled = false;
            }
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        [Dependency]
        public LoadCycleHistoryEditorViewModel Model
        {
            get { return this.DataContext as LoadCycleHistoryEditorViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// IProvideHeader info for view injection (TabItem header)
        /// </summary>
        public object HeaderInfo => LoadManagerConstants.LoadCycleHistoryTabName; // Provides the tab item name on module load

        /// <summary>
        /// Occurs when the left mouse button comes up in a group header (we select all items in the group)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void GroupHeader_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                System.Windows.Data.CollectionViewGroup collectionViewGroup = (sender as System.Windows.FrameworkElement).DataContext as System.Windows.Data.CollectionViewGroup;
                if (collectionViewGroup != null)
                {
                    _loadCyclesItemsControl.SelectedItems.Clear();
                    foreach (object item in collectionViewGroup.Items)
                    {
                        _loadCyclesItemsControl.SelectedItems.Add(item);
                    }
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Occurs when the selection changes in the load cycles item control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Xceed.Wpf.DataGrid.DataGridSelectionChangedEventArgs" /> instance containing the event data.</param>
        private void _loadCyclesItemsControl_SelectionChanged(object sender, Xceed.Wpf.DataGrid.DataGridSelectionChangedEventArgs e)
        {
            var selectedTreeViewItems = Xceed.Wpf.DataGrid.DataGridControl.GetDataGridContext(_loadCyclesItemsControl).SelectedItems;

            Model.Select(selectedTreeViewItems);
            Model.SelectionChanged();
        }

        private void DataCell_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Xceed.Wpf.DataGrid.DataCell dataCell))
            {
                return;
            }

            Xceed.Wpf.DataGrid.Row row = dataCell.ParentRow;

            Common.SelectableDataGridControl dataGridControl = _loadCyclesItemsControl;

            object item = dataGridControl.GetItemFromContainer(row);
            // Update selection if right click is not on already selected row
            // Meaning if right clicked is on non selected row it select only that one
            // and if right click is on already selected row it just takes current selection and executes command
            if (!_loadCyclesItemsControl.SelectedItems.Contains(item))
            {
                int selectedIndex = ((System.Windows.Data.CollectionView)dataGridControl.ItemsSource).IndexOf(item);
                _loadCyclesItemsControl.SelectedIndex = selectedIndex;
            }

            e.Handled = true;
        }

        private void GoToError_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var errorItem = Model.GetNextError(_loadCyclesItemsControl.SelectedIndex);
            if (errorItem == null)
            {
                return;
            }
            int currentIndex = _loadCyclesItemsControl.SelectedIndex;
            _loadCyclesItemsControl.SelectedItem = errorItem;

            var numberOfRows = (int)System.Math.Ceiling((_loadCyclesItemsControl.ActualHeight - 25) / 64); //Value of data grid header + DataRow height
            var selectedIndex = _loadCyclesItemsControl.SelectedIndex;
            object itemToScrollTo = null;
            if (selectedIndex - numberOfRows <= 0)
            {
                // Scroll to top if index reaches top
                itemToScrollTo = _loadCyclesItemsControl.Items.GetItemAt(0);
            }
            else if (selectedIndex + numberOfRows >= _loadCyclesItemsControl.Items.Count)
            {
                // Scroll to bottom if index reaches bottom
                itemToScrollTo = _loadCyclesItemsControl.Items.GetItemAt(_loadCyclesItemsControl.Items.Count - 1);
            }
            else if (currentIndex == -1)
            {
                // if nothing was selected and scroll needed then bring item into the middle of the view
                itemToScrollTo = _loadCyclesItemsControl.Items.GetItemAt(selectedIndex);
            }
            else if (selectedIndex < currentIndex)
            {
                // if scroll needed and index moved up then bring item into view by showing it on top
                itemToScrollTo = _loadCyclesItemsControl.Items.GetItemAt(selectedIndex - numberOfRows);
            }
            else
            {
                // if scroll needed and index moved down then bring item into view by showing it on bottom
                itemToScrollTo = _loadCyclesItemsControl.Items.GetItemAt(selectedIndex + numberOfRows);
            }

            if (_loadCyclesItemsControl.Items.Groups != null && _loadCyclesItemsControl.Items.Groups.Count > 0)
            {
                var currentContext = _loadCyclesItemsControl.CurrentContext;
                var parentGroup = currentContext.GetParentGroupFromItem(_loadCyclesItemsControl.SelectedItem);
                currentContext.ExpandGroup(parentGroup);
            }

            _loadCyclesItemsControl.BringItemIntoView(itemToScrollTo);
        }
    }

    [System.Serializable]
    public class CommitError
    {
        public string Exception { get; set; }
        public string[] XmlElements { get; set; }
    }
}
