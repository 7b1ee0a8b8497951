/*
 * Shows haul circuits, each a loader with its assigned trucks, and turns mouse clicks into
 * selecting or activating the units of the active site. The Unity-injected view model is kept as
 * the DataContext and is told when the view is loaded and unloaded. The circuit, truck and
 * background click handlers each check and set Handled, so once an inner element has handled a
 * click, the background handler does not also clear the selection. A converter shows an element
 * only when its device type is one of the truck types.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Linq;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.ValidationRules;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{   
    [ValueConversion(typeof(DeviceType),typeof(Visibility))]
    public class TruckTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The device's Type is cast to int and then to PAMSDeviceType, so both enums must use
            // the same numeric values; a type found in TruckDeviceTypes gives Visible, and any
            // other gives Collapsed.
            if (value is DeviceType deviceType)
            {
                return PamsServerConstants.TruckDeviceTypes.Contains((PAMSDeviceType)(int)deviceType.Type)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            // Any value that is not a DeviceType, including null, is passed through unchanged
            // instead of being mapped to a visibility.
            return value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works in one direction only.
            throw new NotSupportedException();
        }
    }  

    [ViewSortHint("50")]
    partial class CircuitsNavigatorView : UserControl, IProvideHeader
    {
        public CircuitsNavigatorView()
        {
            InitializeComponent();
            Loaded += CircuitsNavigatorView_Loaded;
            Unloaded += CircuitsNavigatorView_Unloaded;
        }

        private void CircuitsNavigatorView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is notified on every load, and the Unloaded handler mirrors this, so
            // a view that is loaded and unloaded repeatedly produces paired calls.
            Model.ViewLoaded();
        }

        void CircuitsNavigatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        #region Mouse handlers
        private void Circuit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                var circuit = (sender as FrameworkElement).DataContext as CircuitViewModel;
                if (circuit != null)
                {
                    // A double click activates the loader's unit, and does nothing when the loader
                    // has no unit.
                    if (e.ClickCount > 1)
                    {
                        if (circuit.Loader.Unit != null)
                        {
                            ActivateCommand.Execute(circuit.Loader.Unit, null);
                        }
                    }
                    else
                    {
                        // Alt-click replaces the whole selection with the loader's unit plus every
                        // truck unit that has a last load cycle, visited most recently loaded
                        // first.
                        if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0)
                        {
                            SelectionHelper.Deselect(Root.Instance.ActiveSite.Units);
                            if (circuit.Loader.Unit != null)
                            {
                                circuit.Loader.Unit.IsSelected = true;
                            }
                            foreach (var unit in circuit.Trucks.Where(t => t.LastLoadCycle != null).OrderByDescending(t => t.LastLoadCycle.UtcLoad).Where(t => t.Device.Unit != null).Select(t => t.Device.Unit))
                            {
                                unit.IsSelected = true;
                            }
                        }
                        else
                        {
                            if (circuit.Loader.Unit != null)
                            {
                                SelectionHelper.ToggleSelect(circuit.Loader.Unit, Root.Instance.ActiveSite.Units);
                            }
                        }
                    }

                    // The click is marked handled even when the loader has no unit, so a
                    // background handler that sees Handled set will not clear the selection.
                    e.Handled = true;
                }
            }
        }

        private void Truck_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                var truck = (sender as FrameworkElement).DataContext as HaulAssignmentViewModel;
                // A truck without a unit leaves the event unhandled, so later handlers may still
                // act on the click.
                if (truck != null && truck.Device.Unit != null)
                {
                    if (e.ClickCount > 1)
                    {
                        ActivateCommand.Execute(truck.Device.Unit, null);
                    }
                    else
                    {
                        SelectionHelper.ToggleSelect(truck.Device.Unit, Root.Instance.ActiveSite.Units);
                    }

                    e.Handled = true;
                }
            }
        }

        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // A click that no circuit or truck handler took clears the selection of all units
                // in the active site.
                SelectionHelper.Deselect(Root.Instance.ActiveSite.Units);
                e.Handled = true;
            }
        }
        #endregion

        #region IProvideHeader membres
        public object HeaderInfo
        {
            get { return "Circuits"; }
        }
        #endregion

        /// <summary>
        /// Unity injects the view model through this property, and storing it as DataContext
        /// exposes it to the XAML bindings; the getter returns null if DataContext holds another
        /// type.
        /// </summary>
        [Dependency]
        public CircuitsNavigatorViewModel Model
        {
            get { return DataContext as CircuitsNavigatorViewModel; }
            set { DataContext = value; }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.DataGrid dataGrid = sender as System.Windows.Controls.DataGrid;
            // The grid's own selection is cleared as soon as it changes, so selection is shown
            // only through the units' IsSelected flags.
            dataGrid.UnselectAll();
            dataGrid.UnselectAllCells();
        }
    }
}
