/*
 * Implements the code-behind of a WPF window that lists loader devices, lets the user pick which
 * loaders to show through a check combo box, and expands one loader at a time into a "focused"
 * layout. The view model injected as the DataContext holds the selection, the timeline range and
 * whether a loader is focused. The window tells the model when it loads and unloads, and pushes
 * the combo selection to it after every change. Focusing works by running scale storyboards on two
 * template columns of each row, plus slide storyboards on the detail and selection panels. Two
 * flags, _isfocusing and _stateChanging, block input until those animations complete. A 10-second
 * DispatcherTimer can cycle the focus through the rows, and window size, maximized state and zoom
 * are kept in application settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Collections.Specialized;
using System.Windows.Threading;
using System.Drawing;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    /// <summary>
    /// Interaction logic for ProductionDashboard.xaml
    /// </summary>
    public partial class ProductionDashboard : Window
    {
        /// <summary>
        /// The device whose row is currently expanded, or null in the start state. FocusOnItem sets
        /// it, and SwitchToStartState clears it.
        /// </summary>
        private Device _focusedDevice = null;

        /// <summary>
        /// Storyboards looked up from resources in the constructor. The scale pair shows or hides a
        /// row's template columns, and the move pairs slide the details and selection panels
        /// between the start and focused layouts.
        /// </summary>
        private Storyboard scaleUpSB;
        private Storyboard scaleDownSB;
        private Storyboard moveLoaderDetailsRight;
        private Storyboard moveLoaderDetailsLeft;
        private Storyboard moveLoaderSelectionRight;
        private Storyboard moveLoaderSelectionLeft;

        /// <summary>
        /// Left and right parts of the "ChartXAxisAlignMargin" resource. OnMouseOver subtracts them
        /// so that mouse X maps onto the chart's time axis and not onto the whole grid.
        /// </summary>
        private double chartXAxisAlignMarginLeft;
        private double chartXAxisAlignMarginRight;

        /// <summary>
        /// Routed commands for stepping to the next or previous loader, exposed statically so that
        /// markup can bind to them; their handlers are the _Executed and _CanExecute methods below.
        /// </summary>
        public static ICommand NextLoaderCommand { get { return _nextLoaderCommand; } }
        public static ICommand PrevLoaderCommand { get { return _prevLoaderCommand; } }

        /// <summary>
        /// Set while a scale-up storyboard started by FocusOnItem runs and cleared in
        /// Focusing_Completed; while set, the loader list ignores hits and the next/prev commands
        /// are disabled.
        /// </summary>
        private bool _isfocusing;
        /// <summary>
        /// Set by ExpandButton_Click while the panel slide storyboards run and cleared in
        /// Expanding_Completed, so that a second click cannot start a conflicting transition.
        /// </summary>
        private bool _stateChanging;

        private DispatcherTimer _loaderLoopingTimer;

        public ProductionDashboard()
        {
            // The activate command binding is added before InitializeComponent, so that elements
            // created from markup already find it when the command routes up to the window.
            var cmb = new CommandBinding(Infrastructure.Commands.ActivateCommand);
            cmb.Executed += Infrastructure.Commands.ExecuteActivate;
            CommandBindings.Add(cmb);

            InitializeComponent();

            InitializeLoaderLoopTimer();

            Loaded += ProducionDashboard_Loaded;
            Unloaded += ProductionDashboard_Unloaded;
            PreviewMouseWheel += ProductionDashboard_PreviewMouseWheel;

            // Storyboards are looked up from the resources of named elements, so this must run
            // after InitializeComponent has created them; a missing key would leave the field
            // null.
            scaleDownSB = _unitListView.FindResource("scaleDownLoader") as Storyboard;
            scaleUpSB = _unitListView.FindResource("scaleUpLoader") as Storyboard;
            moveLoaderDetailsRight = _loaderDetailsGrid.FindResource("moveLoaderDetailsRight") as Storyboard;
            moveLoaderDetailsLeft = _loaderDetailsGrid.FindResource("moveLoaderDetailsLeft") as Storyboard;
            moveLoaderSelectionRight = _loaderSelectionGrid.FindResource("moveLoaderSelectionRight") as Storyboard;
            moveLoaderSelectionLeft = _loaderSelectionGrid.FindResource("moveLoaderSelectionLeft") as Storyboard;

            // The resource is unboxed as a Thickness, so it must be defined as one or the cast
            // throws here.
            Thickness marginThickness = (Thickness)FindResource("ChartXAxisAlignMargin");
            chartXAxisAlignMarginLeft = marginThickness.Left;
            chartXAxisAlignMarginRight = marginThickness.Right;
        }

        /// <summary>
        /// Creates the looping timer with a 10-second interval and leaves it stopped;
        /// StartLoaderLooper starts it when the loop toggle is checked.
        /// </summary>
        private void InitializeLoaderLoopTimer()
        {
            _loaderLoopingTimer = new DispatcherTimer();
            _loaderLoopingTimer.Tick += LoaderLoopingTimer_Tick;
            _loaderLoopingTimer.Interval = new TimeSpan(0, 0, 10);
            _loaderLoopingTimer.Stop();
        }

        /// <summary>
        /// Subscriptions made here are mirrored one for one in the Unloaded handler.
        /// Model.ViewLoaded runs first, then the saved window geometry and zoom are restored before
        /// any handler is attached, so restoring the zoom value does not write it back to settings.
        /// </summary>
        private void ProducionDashboard_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();

            // The next line assumes the list's ItemsSource implements INotifyCollectionChanged; it
            // is used to fall back to the start state when the list empties.
            LoadVisualConfiguration();

            (_unitListView.ItemsSource as INotifyCollectionChanged).CollectionChanged += ProductionDashboard_CollectionChanged;
            Model.ResetEvent += Model_ResetEvent;
            Model.SiteChangedEvent += Model_SiteChangedEvent;
            _zoom.ValueChanged += Zoom_ValueChanged;

            RegisterAnimatingEvents();

            _combo.ItemSelectionChanged += Combo_ItemSelectionChanged;
        }

        /// <summary>
        /// Pushes the final combo selection to the model before ViewUnloaded. It then saves window
        /// geometry by calling the size handler directly, which does not read its event argument,
        /// so null is passed. Finally it detaches everything attached in the Loaded handler.
        /// </summary>
        void ProductionDashboard_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.UpdateSelection(_combo.SelectedItems.Cast<Device>());
            
            Model.ViewUnloaded();

            Window_SizeChanged(this, null);

            (_unitListView.ItemsSource as INotifyCollectionChanged).CollectionChanged -= ProductionDashboard_CollectionChanged;
            Model.ResetEvent -= Model_ResetEvent;
            Model.SiteChangedEvent -= Model_SiteChangedEvent;
            _zoom.ValueChanged -= Zoom_ValueChanged;

            UnregisterAnimatingEvents();
            
            _combo.ItemSelectionChanged -= Combo_ItemSelectionChanged;
        }

        /// <summary>
        /// Both scale storyboards report to Focusing_Completed, and all four slide storyboards
        /// report to Expanding_Completed, which reset the matching busy flag and restore hit
        /// testing.
        /// </summary>
        private void RegisterAnimatingEvents()
        {
            scaleUpSB.Completed += Focusing_Completed;
            scaleDownSB.Completed += Focusing_Completed;

            moveLoaderDetailsLeft.Completed += Expanding_Completed;
            moveLoaderDetailsRight.Completed += Expanding_Completed;
            moveLoaderSelectionLeft.Completed += Expanding_Completed;
            moveLoaderSelectionRight.Completed += Expanding_Completed;
        }

        private void UnregisterAnimatingEvents()
        {
            scaleUpSB.Completed -= Focusing_Completed;
            scaleDownSB.Completed -= Focusing_Completed;

            moveLoaderDetailsLeft.Completed -= Expanding_Completed;
            moveLoaderDetailsRight.Completed -= Expanding_Completed;
            moveLoaderSelectionLeft.Completed -= Expanding_Completed;
            moveLoaderSelectionRight.Completed -= Expanding_Completed;
        }

        private void Expanding_Completed(object sender, EventArgs e)
        {
            _stateChanging = false;
            _unitListView.IsHitTestVisible = true;
        }

        /// <summary>
        /// Finds the first expanded row and focuses the row after it, wrapping to index 0 after the
        /// last one. With three rows and row 2 expanded, row 0 is focused next. If no row is
        /// expanded, nothing happens.
        /// </summary>
        private void LoaderLoopingTimer_Tick(object sender, EventArgs e)
        {    
            for (var i = 0; i < _unitListView.Items.Count; i++)
            {
                if (IsExpanded(i))
                {
                    if (i == _unitListView.Items.Count - 1)
                    {
                        // Focus the target first so _focusedDevice is already updated, then scale
                        // down every other row.
                        FocusOnItem(_unitListView.Items[0] as Device);
                        UnfocusAllExcluding(_unitListView.Items[0] as Device);
                    }
                    else
                    {
                        FocusOnItem(_unitListView.Items[i + 1] as Device);
                        UnfocusAllExcluding(_unitListView.Items[i + 1] as Device);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Binds each timeline panel's begin and end dates to the model's shared TimelineState, so
        /// every row shows the same UTC range.
        /// </summary>
        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            TimelinePanel timeline = sender as TimelinePanel;
            (sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new Binding { Source = Model.TimelineState, Path = new PropertyPath("UtcStartTime") });
            timeline.SetBinding(TimelinePanel.EndDateProperty, new Binding { Source = Model.TimelineState, Path = new PropertyPath("UtcEndTime") });
        }

        /// <summary>
        /// Runs when a row's grid is loaded, for example when its container is regenerated. When a
        /// device is focused, the focused row goes through FocusOnItem, which returns at once if
        /// that device is already _focusedDevice, and every other row is scaled down. Matching is
        /// by Id, not by reference.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Device device = (sender as Grid).DataContext as Device;
            
            if (_focusedDevice != null && device != null)
            {
                if (device.Id == _focusedDevice.Id)
                {
                    FocusOnItem(_focusedDevice);
                }
                else
                {
                    UnFocusItem(device);
                }
            }
        }

        /// <summary>
        /// Only an empty list matters here: with no rows left there is nothing to keep focused, so
        /// the panels slide back and the focus is cleared.
        /// </summary>
        private void ProductionDashboard_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_unitListView.Items.Count == 0)
            {
                SwitchToStartState();
            }
        }

        /// <summary>
        /// The model always receives the new selection first. A newly checked item needs nothing
        /// else; unchecking the currently focused device collapses all rows, because its row can no
        /// longer stay expanded.
        /// </summary>
        private void Combo_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            Model.UpdateSelection(_combo.SelectedItems.Cast<Device>());

            if (e.IsSelected)
            {
                return;
            }

            if (_focusedDevice != null && _focusedDevice == (Device)e.Item)
            {
                CollapseAllItems();
            }
        }

        /// <summary>
        /// Ctrl+wheel zooms instead of scrolling; marking the event handled stops the inner
        /// controls from scrolling as well.
        /// </summary>
        private void ProductionDashboard_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
            {
                e.Handled = true;
                Zoom(e.Delta);
            }
        }

        /// <summary>
        /// Every zoom change is written to settings at once, so LoadVisualConfiguration restores it
        /// on the next load.
        /// </summary>
        private void Zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Settings.Default.ProductionDashboardZoomValue = _zoom.Value;
        }

        private void Loader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Model.ActivateDevice((sender as FrameworkElement).DataContext as Device, sender as IInputElement);
        }

        /// <summary>
        /// Makes the combo selection match the loaders whose Unit is selected: checks those and
        /// unchecks the rest. It acts only when at least one unit is selected, so the sync can
        /// never empty the selection. The model is updated in either case.
        /// </summary>
        private void SyncToSelectedUnitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (Model.Loaders.Any(loader => loader.Unit.IsSelected)) //prevent situation when no loaders will be selected
            {
                foreach (Device loader in Model.Loaders)
                {
                    if (loader.Unit.IsSelected)
                    {
                        if (!_combo.SelectedItems.Contains(loader))
                        {
                            _combo.SelectedItems.Add(loader);
                        }
                    }
                    else
                    {
                        _combo.SelectedItems.Remove(loader);
                    }
                }
            }

            Model.UpdateSelection(_combo.SelectedItems.Cast<Device>());

        }

        /// <summary>
        /// On a site change the selection is reloaded from the model's cache. If a loader was
        /// focused, the view returns to the start state, since the focused device may not belong to
        /// the new site.
        /// </summary>
        private void Model_SiteChangedEvent(object sender, EventArgs e)
        {
            LoadSelectionFromCache();
            if (Model.IsLoaderFocused)
            {
                SwitchToStartState();
            }
        }

        /// <summary>
        /// Copies the selected items, clears the selection and adds the same items back. This
        /// passes every item through removal and re-adding before the model receives the resulting
        /// selection. The copy is needed because SelectedItems cannot be changed while it is being
        /// enumerated.
        /// </summary>
        private void Model_ResetEvent(object sender, EventArgs e)
        {
            List<object> items = new List<object>();
            foreach (object item in _combo.SelectedItems)
            {
                items.Add(item);
            }

            _combo.SelectedItems.Clear();

            foreach (var item in items)
            {
                _combo.SelectedItems.Add(item);
            }

            Model.UpdateSelection(_combo.SelectedItems.Cast<Device>());
        }

        /// <summary>
        /// Minimized sizes are never stored. When maximized, only the flag is stored, so the last
        /// normal rectangle is kept. Otherwise the flag is cleared and the current rectangle is
        /// saved.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Minimized)
            {
                return;
            }

            if (WindowState == System.Windows.WindowState.Maximized)
            {
                Settings.Default.ProdDashboardWindowMaximized = true;
                return;
            }

            Settings.Default.ProdDashboardWindowMaximized = false;
            SaveCurrentSize();
        }

        /// <summary>
        /// Saves the rectangle after a move unless minimized; this stores the same rectangle that
        /// SaveCurrentSize builds from Left, Top and the actual size.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Minimized)
            {
                return;
            }

            SaveCurrentSize();
        }

        /// <summary>
        /// Unchecks the focused device in the combo, collapses every row back to the start layout,
        /// then updates the model with the reduced selection.
        /// </summary>
        private void Cancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _combo.SelectedItems.Remove(_focusedDevice);
            CollapseAllItems();
            Model.UpdateSelection(_combo.SelectedItems.Cast<Device>());
        }

        /// <summary>
        /// The buttons pass ±60, which Zoom turns into a step of 0.075, half the step of a standard
        /// 120-unit wheel notch.
        /// </summary>
        private void Zoom_Decrease_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Zoom(-60);
        }

        private void Zoom_Increase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Zoom(60);
        }

        /// <summary>
        /// Called by both scale storyboards, so any finished scale animation ends the focusing
        /// phase and re-enables clicks on the loader list.
        /// </summary>
        private void Focusing_Completed(object sender, EventArgs e)
        {
            _isfocusing = false;
            _loaderList.IsHitTestVisible = true;
        }

        /// <summary>
        /// Hides the time readout when the mouse leaves the timeline; the readout is looked up by
        /// name inside the grid, so a grid without it is ignored.
        /// </summary>
        private void timeLineGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            FrameworkElement timeLineGrid = (FrameworkElement)sender;
            TextBlock mousePositionTextBlock = GetMousePositionTextBlock(timeLineGrid);

            if (mousePositionTextBlock != null)
            {
                mousePositionTextBlock.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Picking a loader in the side list moves the focus to it, but only while in focused mode
        /// and not during a focus animation. FocusOnItem selects list items itself, so this handler
        /// runs again then, and it stops because _focusedDevice already matches.
        /// </summary>
        private void LoaderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Device device = _loaderList.SelectedItem as Device;
            if (device != null && Model.IsLoaderFocused)
            {
                if (!_isfocusing)
                {
                    FocusOnItem(device);
                    UnfocusAllExcluding(device);
                }
            }

            //restart timer
            if (_loaderLoopingTimer.IsEnabled == true)
            {
                _loaderLoopingTimer.Stop();
                _loaderLoopingTimer.Start();
            }
        }

        /// <summary>
        /// Toggles the layout. In the start state it focuses the clicked row; otherwise it
        /// collapses everything. _stateChanging and disabled hit testing hold until a slide
        /// storyboard completes.
        /// </summary>
        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            if (_stateChanging) { return; }
            _stateChanging = true;
            _unitListView.IsHitTestVisible = false;

            if (Model.IsLoaderFocused == false)
            {
                Device device = (sender as FrameworkElement).DataContext as Device;
                if (!_isfocusing)
                {
                    FocusOnItem(device);
                    UnfocusAllExcluding(device);
                }

                // If focusing did not switch the model to focused mode, no slide storyboard
                // started and Expanding_Completed will never run, so the guards are released here.
                if (Model.IsLoaderFocused == false)
                {
                    _stateChanging = false;
                    _unitListView.IsHitTestVisible = true;
                }
            }
            else
            {
                CollapseAllItems();

                e.Handled = true;

                // Unchecking the loop toggle stops automatic cycling from expanding a row again
                // after the collapse.
                _loaderLoopControl.IsChecked = false;
            }
        }

        /// <summary>
        /// Converts mouse X into a UTC time on the timeline. X is measured from the left axis
        /// margin, and the usable width excludes both margins. Left of the axis the readout is
        /// hidden and the model value is left unchanged.
        /// </summary>
        private void OnMouseOver(object sender, MouseEventArgs e)
        {
            FrameworkElement timeLineGrid = (FrameworkElement)sender;
            TextBlock mousePositionTextBlock = GetMousePositionTextBlock(timeLineGrid);

            Double mousePosition = e.GetPosition(timeLineGrid).X - chartXAxisAlignMarginLeft;

            if (mousePosition < 0)
            {
                if (mousePositionTextBlock != null)
                {
                    mousePositionTextBlock.Visibility = System.Windows.Visibility.Hidden;
                }

                return;
                
            }

            if (mousePositionTextBlock != null)
            {
                mousePositionTextBlock.Visibility = System.Windows.Visibility.Visible;
            }

            Model.UtcTimeAtMousePosition = CalculateUtcTimeAtMousePosition(mousePosition,
                                                                            timeLineGrid.ActualWidth - chartXAxisAlignMarginLeft - chartXAxisAlignMarginRight,
                                                                            Model.TimelineState.UtcStartTime,
                                                                            Model.TimelineState.UtcEndTime);

        }

        private TextBlock GetMousePositionTextBlock(FrameworkElement timeLineGrid)
        {
            return timeLineGrid.FindName("_mousePositionTimeTextBlock") as TextBlock;
        }

        /// <summary>
        /// Restores either the maximized state or the saved rectangle, never both. Zoom is restored
        /// in both cases.
        /// </summary>
        private void LoadVisualConfiguration()
        {
            if (Settings.Default.ProdDashboardWindowMaximized == true)
            {
                WindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                Rectangle windowRect = Settings.Default.ProdDashboardWindowRectangle;
                this.Width = windowRect.Width;
                this.Height = windowRect.Height;
                Top = windowRect.Top;
                Left = windowRect.Left;
            }

            _zoom.Value = Settings.Default.ProductionDashboardZoomValue;
        }

        /// <summary>
        /// Clearing first makes the combo selection equal the cached set instead of merging with
        /// it; the result is then pushed to the model.
        /// </summary>
        private void LoadSelectionFromCache()
        {
            IEnumerable<Device> cache = Model.GetSelectedLoadersCache();

            _combo.SelectedItems.Clear(); //clean up first

            foreach (Device device in cache)
            {
                _combo.SelectedItems.Add(device);
            }

            Model.UpdateSelection(_combo.SelectedItems.Cast<Device>());
        }

        /// <summary>
        /// Slides both panels back to their start position, then clears the focused device and the
        /// model's focused flag. It does not rescale rows; CollapseAllItems does that before
        /// calling it.
        /// </summary>
        private void SwitchToStartState()
        {
            //move back
            moveLoaderDetailsLeft.Begin(_loaderDetailsGrid);
            moveLoaderSelectionLeft.Begin(_loaderSelectionGrid);
            //switch model 
            _focusedDevice = null;
            Model.IsLoaderFocused = false;
        }

        /// <summary>
        /// Starts the slide-right storyboards only on the transition out of the start state, so
        /// focusing another loader while already focused does not replay them.
        /// </summary>
        private void SwitchToFocusedState()
        {
            if (Model.IsLoaderFocused == false)
            {
                moveLoaderDetailsRight.Begin(_loaderDetailsGrid);
                moveLoaderSelectionRight.Begin(_loaderSelectionGrid);
                Model.IsLoaderFocused = true;
            }
        }

        /// <summary>
        /// Selects the list entry with the same Id, which can be a different object than the device
        /// passed in; if several share the Id, the last one wins.
        /// </summary>
        private void ChangeSelectionInLoaderList(Device device)
        {
            foreach (var item in _loaderList.Items)
            {
                if ((item as Device).Id == device.Id)
                {
                    _loaderList.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// A row counts as expanded when its container is wider than 200 units; this is how the
        /// loop and the next/prev commands find the current row. It needs a generated container for
        /// the index.
        /// </summary>
        private bool IsExpanded(int itemIndex)
        {
            ListBoxItem item = _unitListView.ItemContainerGenerator.ContainerFromIndex(itemIndex) as ListBoxItem;

            return item.ActualWidth > 200;
        }

        /// <summary>
        /// Compares by reference, so only the exact device instance passed in keeps its state;
        /// every other row is scaled down.
        /// </summary>
        private void UnfocusAllExcluding(Device device)
        {
            foreach (var item in _unitListView.Items)
            {
                Device itemDevice = item as Device;

                if (itemDevice != device)
                {
                    UnFocusItem(itemDevice);
                }
            }
        }

        /// <summary>
        /// Scales down the row at index and focuses the one before it, wrapping from index 0 to the
        /// last row. With four rows and index 0, row 3 is focused. An index out of range does
        /// nothing.
        /// </summary>
        private void FocusOnPreviousItem(int index)
        {
            if (_unitListView.Items.Count > 0 && index < _unitListView.Items.Count)
            {
                UnFocusItem(_unitListView.Items[index] as Device);

                if (index > 0)
                {
                    FocusOnItem(_unitListView.Items[index - 1] as Device);
                }
                else
                {
                    FocusOnItem(_unitListView.Items[_unitListView.Items.Count - 1] as Device);
                }
            }
        }

        /// <summary>
        /// Mirror of FocusOnPreviousItem: focuses index + 1 and wraps from the last row to row 0.
        /// </summary>
        private void FocusOnNextItem(int index)
        {
            if (_unitListView.Items.Count > 0 && index < _unitListView.Items.Count)
            {
                UnFocusItem(_unitListView.Items[index] as Device);

                if (index < _unitListView.Items.Count - 1)
                {
                    FocusOnItem(_unitListView.Items[index + 1] as Device);
                }
                else
                {
                    FocusOnItem(_unitListView.Items[0] as Device);
                }
            }
        }

        /// <summary>
        /// Does nothing if the device is already focused. Otherwise it walks the row template: the
        /// container's first child, then that child's first child as a Border, then the Border's
        /// Grid. Column 0 is the dashboard part and column 1 is the name part. Any part with zero
        /// rendered width is scaled up, and the flags are set until Focusing_Completed. The device
        /// is recorded before the list selection changes, so the selection handler sees it and
        /// stops.
        /// </summary>
        private void FocusOnItem(Device device)
        {
            if (_focusedDevice == device) 
            {
                return;
            }

            DependencyObject container = _unitListView.ItemContainerGenerator.ContainerFromItem(device);
            if (VisualTreeHelper.GetChildrenCount(container) > 0)
            {
                var border = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(container, 0), 0) as Border;
                var containerParentGridInsideTemplate = VisualTreeHelper.GetChild(border, 0) as Grid;

                //firstly run more visible item
                FrameworkElement nameItem = containerParentGridInsideTemplate.Children.Cast<FrameworkElement>().First(g => Grid.GetColumn(g) == 1);
                FrameworkElement dashboardItem = containerParentGridInsideTemplate.Children.Cast<FrameworkElement>().First(g => Grid.GetColumn(g) == 0);

                if (GetRenderedWidth(dashboardItem, containerParentGridInsideTemplate) == 0)
                {
                    _isfocusing = true;
                    _loaderList.IsHitTestVisible = false;
                    scaleUpSB.Begin(dashboardItem);
                }

                if (GetRenderedWidth(nameItem, containerParentGridInsideTemplate) == 0)
                {
                    _isfocusing = true;
                    _loaderList.IsHitTestVisible = false;
                    scaleUpSB.Begin(nameItem);
                }
            }

            // Set before SwitchToFocusedState and ChangeSelectionInLoaderList, because the list
            // selection change calls back into LoaderList_SelectionChanged.
            _focusedDevice = device;
            SwitchToFocusedState();

            ChangeSelectionInLoaderList(device);
        }

        /// <summary>
        /// Uses the same template walk as FocusOnItem but scales down every column that still has
        /// width, hiding both parts of the row. It leaves _focusedDevice and the flags unchanged.
        /// </summary>
        private void UnFocusItem(Device device)
        {
            DependencyObject container = _unitListView.ItemContainerGenerator.ContainerFromItem(device);
            if (VisualTreeHelper.GetChildrenCount(container) > 0)
            {
                var border = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(container, 0), 0) as Border;
                var containerParentGridInsideTemplate = VisualTreeHelper.GetChild(border, 0) as Grid;

                //firstly run more visible item
                FrameworkElement nameItem = containerParentGridInsideTemplate.Children.Cast<FrameworkElement>().First(g => Grid.GetColumn(g) == 1);
                FrameworkElement dashboardItem = containerParentGridInsideTemplate.Children.Cast<FrameworkElement>().First(g => Grid.GetColumn(g) == 0);

                if (GetRenderedWidth(dashboardItem, containerParentGridInsideTemplate) > 0)
                {
                    scaleDownSB.Begin(dashboardItem);
                }

                if (GetRenderedWidth(nameItem, containerParentGridInsideTemplate) > 0)
                {
                    scaleDownSB.Begin(nameItem);
                }
            }
        }

        /// <summary>
        /// Puts every row in the start layout: the dashboard column (0) is scaled up if hidden and
        /// the name column (1) scaled down if shown. The panels then return to the start state.
        /// This needs a generated container for every index.
        /// </summary>
        private void CollapseAllItems()
        {
            for (int i = 0; i < _unitListView.Items.Count; i++)
            {
                var item = _unitListView.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;

                var border = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(item, 0), 0) as Border;
                var containerParentGridInsideTemplate = VisualTreeHelper.GetChild(border, 0) as Grid;

                FrameworkElement nameItem = containerParentGridInsideTemplate.Children.Cast<FrameworkElement>().First(g => Grid.GetColumn(g) == 1);
                FrameworkElement dashboardItem = containerParentGridInsideTemplate.Children.Cast<FrameworkElement>().First(g => Grid.GetColumn(g) == 0);

                if (GetRenderedWidth(dashboardItem, containerParentGridInsideTemplate) == 0)
                {
                    scaleUpSB.Begin(dashboardItem);
                }

                if (GetRenderedWidth(nameItem, containerParentGridInsideTemplate) > 0)
                {
                    scaleDownSB.Begin(nameItem);
                }
            }

            SwitchToStartState();
        }

        /// <summary>
        /// Maps two points 900 units apart into the parent's coordinates and returns the distance
        /// between them, which is 900 times the scale applied to the element. At scale 0.5 this
        /// gives 450, and a fully scaled-down element gives 0, which the focus methods test for.
        /// </summary>
        private double GetRenderedWidth(Visual visual, Visual parentVisual)
        {
            GeneralTransform transform = visual.TransformToVisual(parentVisual);
            Vector vector = (Vector)transform.Transform(new System.Windows.Point(0, 0));
            return ((Vector)transform.Transform(new System.Windows.Point(900, 0)) - vector).Length;
        }

        /// <summary>
        /// Converts a wheel-style delta into a zoom step: a 120-unit notch gives 0.15. The step is
        /// added to the current value, so the control's own limits apply.
        /// </summary>
        private void Zoom(int delta)
        {
            double value = delta / 800.0;
            _zoom.Value += value;
        }

        private void LoaderLoopControlChecked(object sender, RoutedEventArgs e)
        {
            StartLoaderLooper();
        }

        private void LoaderLoopControlUnchecked(object sender, RoutedEventArgs e)
        {
            StopLoadingLooper();
        }

        /// <summary>
        /// On the first run nothing is focused, so the first row is focused right away instead of
        /// waiting 10 seconds for the first tick.
        /// </summary>
        private void StartLoaderLooper()
        {
            _loaderLoopControl.Content = "Pause";

            if (_focusedDevice == null && _unitListView.Items.Count > 0) //then the very first run is required
            {
                FocusOnItem(_unitListView.Items[0] as Device);
                UnfocusAllExcluding(_unitListView.Items[0] as Device);
            }

            _loaderLoopingTimer.Start();
        }

        private void StopLoadingLooper()
        {
            _loaderLoopControl.Content = "Play";

            if (_loaderLoopingTimer.IsEnabled == true)
            {
                _loaderLoopingTimer.Stop();
            }
        }

        /// <summary>
        /// Advances from the first expanded row. The timer is restarted only when it is already
        /// running, so a manual step never starts the loop.
        /// </summary>
        private void NextLoaderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            for (var i = 0; i < _unitListView.Items.Count; i++)
            {
                if (IsExpanded(i))
                {
                    FocusOnNextItem(i);

                    if (_loaderLoopingTimer.IsEnabled == true)
                    {
                        _loaderLoopingTimer.Stop();
                        _loaderLoopingTimer.Start();
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The list must contain at least two rows for stepping to make sense.
        /// </summary>
        private void NextLoaderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //more than 1 loader is required
            //focusing state prevents command execution at all while there
            //is an animation decreasing selected loader before the next will become focused
            e.CanExecute = (_unitListView.Items.Count > 1 && !_isfocusing);
        }

        private void PrevLoaderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            for (var i = 0; i < _unitListView.Items.Count; i++)
            {
                if (IsExpanded(i))
                {
                    FocusOnPreviousItem(i);

                    if (_loaderLoopingTimer.IsEnabled == true)
                    {
                        _loaderLoopingTimer.Stop();
                        _loaderLoopingTimer.Start();
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The Spinned event fires before the control applies the step, so the new value is
        /// computed here. For example, value 15 with increment 5 spinning down sends 10.
        /// </summary>
        private void IntegerUpDown_Spinned(object sender, SpinEventArgs e)
        {
            Model.TimeResolutionChanged(_timeResSpinner.Value + (_timeResSpinner.Increment * (e.Direction == SpinDirection.Increase ? 1 : -1)));
        }

        private void PrevLoaderCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //more than 1 loader is required
            //focusing state prevents command execution at all
            e.CanExecute = (_unitListView.Items.Count > 1 && !_isfocusing);
        }

        private void combo_Loaded(object sender, RoutedEventArgs e)
        {
            //this will force the combobox to load the selected item from cache
            //(the settingProvider is not guaranteed to existed when the model constructed)
            //as consequence loaders will be loaded as well
            LoadSelectionFromCache();
        }

        /// <summary>
        /// Left, Top and the actual size are truncated to whole units to fit the integer Rectangle
        /// kept in settings.
        /// </summary>
        private void SaveCurrentSize()
        {
            Settings.Default.ProdDashboardWindowRectangle = new Rectangle((int)Left, (int)Top, (int)ActualWidth, (int)ActualHeight);
        }

        /// <summary>
        /// Linear interpolation across the range: with a 3600-second range, a width of 600 and x at
        /// 150, the result is the start time plus 900 seconds.
        /// </summary>
        private DateTime CalculateUtcTimeAtMousePosition(Double mousePositionX, Double width, DateTime startTime, DateTime endTime)
        {
            return startTime.AddSeconds((endTime - startTime).TotalSeconds * (mousePositionX / width));
        }

        static ICommand _nextLoaderCommand = new RoutedCommand();
        static ICommand _prevLoaderCommand = new RoutedCommand();

        /// <summary>
        /// Filled by Unity property injection; the setter stores the model as DataContext, and the
        /// getter reads it back, giving null if DataContext holds anything else.
        /// </summary>
        [Dependency]
        public ProductionDashboardViewModel Model
        {
            get { return DataContext as ProductionDashboardViewModel; }
            set { DataContext = value; }
        }
    }
}
