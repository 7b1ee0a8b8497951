/*
 * Code-behind for the units list: the injected view model becomes the DataContext and is told when
 * the view loads and unloads. Mouse handlers copy hover into the global highlighted object, let
 * Alt+click select every unit of the clicked unit's category, and activate a unit on double click.
 * They also keep list selection in step with each unit's IsSelected, refusing units that are
 * inactive in the time span or whose category filter is unchecked.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Views
{
    [ViewSortHint("10")]
    internal partial class UnitsNavigationView : IProvideHeader
    {
        #region Constructors

        public UnitsNavigationView()
        {
            InitializeComponent();

            Loaded += UnitsNavigationView_Loaded;
            Unloaded += UnitsNavigationView_Unloaded;
        }

        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Unity sets this through the Dependency attribute. The getter returns null if DataContext
        /// holds anything other than the view model.
        /// </summary>
        [Dependency]
        public UnitsNavigationViewModel Model
        {
            get { return DataContext as UnitsNavigationViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "Units"; }
        }

        #endregion // Public Properties

        #region Event Handlers

        private void Unit_MouseEnter(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as ISelectable;
        }

        private void Unit_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        private void Unit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With Alt held, the click selects the clicked unit's whole category, limited to units
            // active in the time span. Those units are selected only if the category's filter item
            // is checked or the category has no filter item. Marking the event handled keeps the
            // list's own click selection out of it.
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.None)
            {
                var selectedUnit = (sender as FrameworkElement).DataContext as Unit;

                var filterItem = Model.FilterItems.FirstOrDefault(i => i.DeviceCategory.Equals(selectedUnit.DeviceCategory));

                SelectionHelper.Select(Root.Instance.ActiveSite.Units.Where(u => u.DeviceCategory.Equals(selectedUnit.DeviceCategory)).Where(u => u.IsActiveInTimeSpan).Where(u => (filterItem == null || filterItem.IsChecked)), Root.Instance.ActiveSite.Units);

                e.Handled = true;
            }
        }

        private void Unit_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dc = (sender as FrameworkElement).DataContext as Unit;
            ActivateCommand.Execute(dc, null);
        }

        private void Unit_Selected(object sender, RoutedEventArgs e)
        {
            var lbi = sender as ListBoxItem;

            var dc = lbi.DataContext as Unit;

            var filterItem = Model.FilterItems.FirstOrDefault(i => i.DeviceCategory.Equals(dc.DeviceCategory));

            // Uses the same rule as the Alt+click path: a category with no filter item counts as
            // shown.
            if (dc.IsActiveInTimeSpan && (filterItem == null || filterItem.IsChecked))
            {
                dc.IsSelected = true;
            }
            else
            {
                // The mouse down event already set the selection, but this item should not be selected anymore. Work around is to update target of binding.
                lbi.GetBindingExpression(ListBoxItem.IsSelectedProperty).UpdateTarget();
            }
        }

        private void Unit_Unselected(object sender, RoutedEventArgs e)
        {
            var dc = (sender as ListBoxItem).DataContext as Unit;
            dc.IsSelected = false;
        }

        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click that reaches the layout root deselects every unit in the active site.
            SelectionHelper.Deselect(Root.Instance.ActiveSite.Units);
        }

        private void UnitsNavigationView_Loaded(object sender, RoutedEventArgs e)
        {
            // Model must already be injected here; its ViewLoaded subscribes to site events and
            // builds the collection view.
            Model.ViewLoaded();
        }

        private void UnitsNavigationView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        #endregion // Event Handlers
    }
}
