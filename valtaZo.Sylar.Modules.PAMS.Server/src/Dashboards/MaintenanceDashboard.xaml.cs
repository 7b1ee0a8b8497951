/*
 * A code-behind maintenance dashboard window that syncs a device list's selection with its view
 * model and remembers zoom and window bounds in user settings. On load it tells the view model,
 * selects devices and restores the saved zoom, state and rectangle. Only after that does it
 * subscribe to zoom, size and location changes, so restoring them does not write back. Selection
 * changes flow both ways: the device list, type checkboxes and menu items push the selection
 * through UpdateSelection, and the view model's DashboardChangedEvent adds devices back. Unload
 * pushes the final selection, then detaches handlers.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public partial class MaintenanceDashboard : Window
    {
        public MaintenanceDashboard()
        {
            // The activate command binding is registered before InitializeComponent, so it exists
            // before the XAML content is built.
            CommandBinding toggleCmdBinding = new CommandBinding(Infrastructure.Commands.ActivateCommand);
            toggleCmdBinding.Executed += new ExecutedRoutedEventHandler(Infrastructure.Commands.ExecuteActivate);
            this.CommandBindings.Add(toggleCmdBinding);

            InitializeComponent();

            Loaded += new RoutedEventHandler(Container_Loaded);
            Unloaded += new RoutedEventHandler(Container_Unloaded); ;
            this.PreviewMouseWheel += MaintenanceDashboard_PreviewMouseWheel;
        }

        private void Container_Loaded(object sender, RoutedEventArgs e)
        {
            _dashboard.SelectionChanged += Dashboard_SelectionChanged;

            ((MaintenanceDashboardViewModel)this.Model).ViewLoaded();
            LoadDevices();
            // Groups the list by device type name. CheckBox_Checked matches a group's checkbox
            // text against this same name.
            _devices.Items.GroupDescriptions.Add(new PropertyGroupDescription("Device.DeviceType.Name"));
            // The saved zoom is applied before ValueChanged is hooked, so loading it does not
            // trigger a save.
            _zoom.Value = Settings.Default.DashboardZoomValue;
            _zoom.ValueChanged += Zoom_ValueChanged;
            ((MaintenanceDashboardViewModel)this.Model).DashboardChangedEvent += Model_DashboardChangedEvent;
            ((MaintenanceDashboardViewModel)this.Model).SiteChangedEvent += Model_SiteChangedEvent;
            if (Settings.Default.DashboardWindowMaximized)
                this.WindowState = WindowState.Maximized;
            else
            {
                // Only used when the window was not saved as maximized. The stored rectangle is
                // the last non-maximized bounds.
                Rectangle rect = Settings.Default.DashboardWindowRectangle;
                this.Width = rect.Width;
                this.Height = rect.Height;
                Top = rect.Top;
                Left = rect.Left;
            }
            // Hooked last, so the restored size and position above are not saved again as a
            // change.
            SizeChanged += window_SizeChanged;
            LocationChanged += window_LocationChanged;
        }

        private void Model_SortingItemsChanged(object sender, EventArgs e)
        {
            ReSort();
        }

        private void ReSort()
        {
            // Keeps only the first sort description and removes and re-adds it, which forces the
            // grid to re-sort on the current key. Any secondary sort descriptions are dropped.
            DataGridContext dgdctx = DataGridControl.GetDataGridContext(_dashboard);

            using (this.Dispatcher.DisableProcessing())
            {
                // The delegate is queued and runs after the using block ends, once dispatcher
                // processing resumes.
                this.Dispatcher.BeginInvoke((Action)delegate()
                    {
                        if (dgdctx.Items.SortDescriptions.Count > 0)
                        {
                            var s = dgdctx.Items.SortDescriptions[0];
                            dgdctx.Items.SortDescriptions.Clear();
                            dgdctx.Items.SortDescriptions.Add(s);
                        }
                    });
            }
        }

        private void Model_SiteChangedEvent(object sender, EventArgs e)
        {
            LoadDevices();
        }

        /// <summary>
        /// The current device selection is pushed to the view model before ViewUnloaded, so it is
        /// kept while the view is gone.
        /// </summary>
        private void Container_Unloaded(object sender, RoutedEventArgs e)
        {
            ((MaintenanceDashboardViewModel)this.Model).UpdateSelection(
                ((IList)_devices.SelectedItems).Cast<Views.Dashboards.DashboardEntityViewModel>());
            ((MaintenanceDashboardViewModel)this.Model).ViewUnloaded();
            _zoom.ValueChanged -= Zoom_ValueChanged;
            ((MaintenanceDashboardViewModel)this.Model).DashboardChangedEvent -= Model_DashboardChangedEvent;
            ((MaintenanceDashboardViewModel)this.Model).SiteChangedEvent -= Model_SiteChangedEvent;
            SizeChanged -= window_SizeChanged;
            LocationChanged -= window_LocationChanged;
        }

        private void Dashboard_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            IList<object> items = DataGridControl.GetDataGridContext(_dashboard).SelectedItems;
            ((MaintenanceDashboardViewModel)this.Model).SetSelectedEntities(items);
        }

        private void SaveCurrentSize()
        {
            // Casting to int truncates, so a Left of 100.7 is stored as 100. ActualWidth and
            // ActualHeight are used because they hold the real rendered size.
            Settings.Default.DashboardWindowRectangle = new Rectangle((int)this.Left, (int)this.Top, (int)this.ActualWidth, (int)this.ActualHeight);
        }

        private void Model_DashboardChangedEvent(object sender, EntitiesChangedEventArgs<Views.Dashboards.DashboardEntityViewModel> e)
        {
            // Only Update actions add devices to the selection. Nothing here removes a device from
            // the selection.
            if (e.Action == EntitiesChangedAction.Update)
            {
                foreach (Views.Dashboards.DashboardEntityViewModel newEntity in e.ChangedItems)
                {
                    if (!_devices.SelectedItems.Contains(newEntity))
                        _devices.SelectedItems.Add(newEntity);
                }
            }
        }
        
        private void MaintenanceDashboard_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel zoom only works while Ctrl is held. Otherwise the event passes on normally.
            if ((Keyboard.Modifiers & ModifierKeys.Control) <= 0)
                return;

            // Marking it handled stops the wheel from also scrolling the content.
            e.Handled = true;
            Zoom(e.Delta);
        }

        private void Zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Settings.Default.DashboardZoomValue = _zoom.Value;
        }

        private void window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                // The rectangle is not saved while maximized, so the previous normal bounds are
                // kept for the next restore.
                Settings.Default.DashboardWindowMaximized = true;
                return;
            }

            Settings.Default.DashboardWindowMaximized = false;
            SaveCurrentSize();
        }

        private void window_LocationChanged(object sender, EventArgs e)
        {
            // Skips saving the position while the window is minimized.
            if (this.WindowState != WindowState.Minimized)
                SaveCurrentSize();
        }

        private void row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            // The row's DataContext must be a DashboardEntityViewModel, or this line throws.
            Device dev = ((sender as FrameworkElement).DataContext as DashboardEntityViewModel).Device;
            ((MaintenanceDashboardViewModel)this.Model).ActivateDevice(dev, sender as System.Windows.IInputElement);
        }

        private void row_mouseEnter(object sender, MouseEventArgs e)
        {
            DashboardEntityViewModel entity = (sender as FrameworkElement).DataContext as DashboardEntityViewModel;
            if (entity != null)
                ((MaintenanceDashboardViewModel)this.Model).SetHighlightedDevice(entity.Device);
        }

        private void row_mouseLeave(object sender, MouseEventArgs e)
        {
            ((MaintenanceDashboardViewModel)this.Model).SetHighlightedDevice(null);
        }

        private void devices_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDevices();
        }

        /// <summary>
        /// Also used for unchecking, because it branches on IsChecked. IsChecked must be true or
        /// false here, since Value throws on null. The checkbox content must be a TextBlock holding
        /// a device type name.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox typecb = (CheckBox)sender;
            string type = ((TextBlock)typecb.Content).Text;
            List<Object> devices = new List<object>();
            // Matching devices are collected first, and then all of them are either selected or
            // deselected.
            foreach (Views.Dashboards.DashboardEntityViewModel dbevm in this._devices.Items as IEnumerable)
            {
                if (dbevm.Device.DeviceType.Name == type)
                    devices.Add(dbevm);
            }

            if (typecb.IsChecked.Value)
            {
                foreach (Object dev in devices)
                {
                    if (!_devices.SelectedItems.Contains(dev))
                        _devices.SelectedItems.Add(dev);
                }
            }
            else
            {
                foreach (Object dev in devices)
                {
                    _devices.SelectedItems.Remove(dev);
                }
            }
            
        }

        /// <summary>
        /// Makes the device selection match each device unit's IsSelected flag across all view
        /// model entities. Selected units are added and the rest are removed.
        /// </summary>
        private void SyncToSelectedUnitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            foreach (Views.Dashboards.DashboardEntityViewModel dbevm in (this.Model as MaintenanceDashboardViewModel).Entities)
            {
                if (dbevm.Device.Unit.IsSelected)
                {
                    if (!_devices.SelectedItems.Contains(dbevm))
                        _devices.SelectedItems.Add(dbevm);
                }
                else
                {
                    _devices.SelectedItems.Remove(dbevm);
                }
            }
        }

        private void ShowAllUnitsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Selects every entity and never deselects one.
            foreach (Views.Dashboards.DashboardEntityViewModel dbevm in (this.Model as MaintenanceDashboardViewModel).Entities)
            {
                if (!_devices.SelectedItems.Contains(dbevm))
                    _devices.SelectedItems.Add(dbevm);
            }
        }

        private void OnWindowMouseEnter(object sender, MouseEventArgs e)
        {
            _toolbar.Visibility = System.Windows.Visibility.Visible;
        }

        private void OnWindowMouseLeave(object sender, MouseEventArgs e)
        {
            // Hidden keeps the toolbar's layout space, so the content does not shift when the
            // mouse leaves.
            _toolbar.Visibility = System.Windows.Visibility.Hidden;
        }

        private void Devices_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            ((MaintenanceDashboardViewModel)this.Model).UpdateSelection(
                ((IList)_devices.SelectedItems).Cast<Views.Dashboards.DashboardEntityViewModel>());
        }

        private void Zoom_Decrease_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Zoom(-60);
        }

        private void Zoom_Increase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Zoom(60);
        }

        private void Zoom(int delta)
        {
            // A standard wheel notch of 120 adds 0.15 to the zoom. The toolbar buttons pass ±60,
            // so they change it by 0.075.
            double change = delta/800.0;
            _zoom.Value += change;
        }

        private void LoadDevices()
        {
            // The selected-loaders cache is read before the selection is cleared below.
            IEnumerable<Views.Dashboards.DashboardEntityViewModel> loadersCache = ((MaintenanceDashboardViewModel)this.Model).GetSelectedLoadersCache();
            
            _devices.SelectedItems.Clear();
            _dashboard.Refresh();

            foreach (var dev in _devices.Items)
            {
                if (!_devices.SelectedItems.Contains(dev))
                {
                    // An empty cache selects every device. A cache of two devices selects only
                    // those two.
                    if (loadersCache.Count() == 0 || loadersCache.Contains(dev))
                        _devices.SelectedItems.Add(dev);
                }
            }

            ((MaintenanceDashboardViewModel)this.Model).UpdateSelection(
                ((IList)_devices.SelectedItems).Cast<Views.Dashboards.DashboardEntityViewModel>());
        }

        /// <summary>
        /// Injected by Unity and stored as DataContext. Every handler above casts Model back to
        /// MaintenanceDashboardViewModel, so DataContext must stay that type.
        /// </summary>
        [Dependency]
        public MaintenanceDashboardViewModel Model
        {
            get
            {
                return this.DataContext as MaintenanceDashboardViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

    }
}
