/*
 * Draws units over a map and turns mouse actions on them into selection, highlighting, context
 * menus and activation. On load, the map is taken from the Prism region context and passed to the
 * injected view model. Selection changes go through SelectionHelper against the active site's unit
 * list on Root.Instance.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Views
{
    /// Interaction logic for UnitsMapOverlayView.xaml
    internal partial class UnitsMapOverlayView : UserControl
    {
        public UnitsMapOverlayView()
        {
            InitializeComponent();
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Yields null when the region context holds no Map.
            Map map = RegionContext.GetObservableContext(this).Value as Map;
            Model.ViewLoaded(map);
        }

        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        void ISelectable_MouseEnter(object sender, MouseEventArgs e)
        {
            // The highlight goes to the hovered element's data item, or to null when that item is
            // not ISelectable.
            Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as ISelectable;
        }

        void ISelectable_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        void unit_MouseDown(object sender, InputEventArgs e)
        {
            // Marking the press handled stops it bubbling to parent elements, so only this unit
            // reacts.
            e.Handled = true;
        }

        void unit_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Unit unit = (sender as FrameworkElement).DataContext as Unit;

            if (e.ChangedButton == MouseButton.Right)
            {
                // Right-clicking an unselected unit selects it before the menu opens, so the menu
                // acts on that unit; an already selected unit keeps the current selection.
                if (!unit.IsSelected)
                {
                    SelectionHelper.Select(unit, Root.Instance.ActiveSite.Units);
                }

                FrameworkElement element = sender as FrameworkElement;
                element.ContextMenu.PlacementTarget = element;
                element.ContextMenu.IsOpen = true;
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0)
            {
                // Alt-click selects every unit in the active site that shares the clicked unit's
                // DeviceCategory.
                SelectionHelper.Select(Root.Instance.ActiveSite.Units.Where(u => u.DeviceCategory == unit.DeviceCategory), Root.Instance.ActiveSite.Units);
            }
            else
            {
                SelectionHelper.ToggleSelect(unit, Root.Instance.ActiveSite.Units);
            }

            e.Handled = true;
        }

        void unit_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            var unit = (sender as FrameworkElement).DataContext as Unit;
            ActivateCommand.Execute(unit, sender as IInputElement);
        }

        [Dependency]
        public UnitsMapOverlayViewModel Model
        {
            get
            {
                return DataContext as UnitsMapOverlayViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
