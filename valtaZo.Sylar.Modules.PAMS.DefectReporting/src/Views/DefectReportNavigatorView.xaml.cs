/*
 * Code-behind for the defect report grid. Loaded and Unloaded drive the view model's lifecycle and
 * attach or detach its PropertyChanged handler, which keeps the header's defect count current and
 * collapses groups when a grouping is added. Collapse and expand menu items walk the grid's group
 * tree recursively, and right-clicks and group-header clicks adjust the selection. The status menu
 * and repair date picker apply their value to every selected report and hand the reports to the
 * view model to commit.
 */
namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    using DefectReporting.Properties;
    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.PAMS.Server;
    using valtaZo.Sylar.Modules.PAMS.Server.Views.Grouping;
    using Microsoft.Practices.Unity;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Xceed.Wpf.DataGrid;
    using Xceed.Wpf.Toolkit;
    using DefectReport = valtaZo.Sylar.Modules.PAMS.Server.DefectReport;

    /// <summary>
    /// Interaction logic for DefectReportNavigatorView.xaml
    /// </summary>
    public partial class DefectReportNavigatorView : UserControl, IProvideHeader
    {
        #region Fields

        /// <summary>
        /// Header whose model receives the defect count and the bound flag; it is set once in the
        /// constructor and returned by HeaderInfo.
        /// </summary>
        public readonly DefectReportNavigatorHeader _header;

        #endregion Fields

        #region Constructors

        public DefectReportNavigatorView(DefectReportNavigatorHeader header)
        {
            _header = header;

            InitializeComponent();
            Loaded += DefectNavigatorView_Loaded;
            Unloaded += DefectNavigatorView_Unloaded;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Unity injects the view model through this property, and storing it as DataContext makes
        /// it the binding source; the getter returns null if DataContext holds anything else.
        /// </summary>
        [Dependency]
        public DefectReportNavigatorViewModel Model
        {
            get { return DataContext as DefectReportNavigatorViewModel; }
            set { DataContext = value; }
        }

        #endregion Properties

        #region Methods

        private void CollapseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CollapseOrExpandAll(
                null,
                bCollapseGroup: true);
        }

        /// <summary>
        /// Collapses or expands only the deepest groups, recursing through higher ones without
        /// changing them: grouped by Device then Defect, each Defect group is toggled while Device
        /// groups keep their state. A null group starts from the grid's top-level groups, and an
        /// ungrouped grid is left alone.
        /// </summary>
        private void CollapseOrExpandBottomLevel(CollectionViewGroup inputGroup, bool bCollapseGroup)
        {
            var groups = inputGroup == null

                ? _dataGrid.Items.Groups != null
                    ? _dataGrid.Items.Groups
                    : null

                : inputGroup.GetItems();

            if (groups != null)
            {
                foreach (CollectionViewGroup item in groups)
                {
                    if (item.IsBottomLevel)
                    {
                        if (bCollapseGroup)
                            _dataGrid.CollapseGroup(item);
                        else _dataGrid.ExpandGroup(item);
                    }
                    else CollapseOrExpandBottomLevel(item, bCollapseGroup);
                }
            }
        }

        /// <summary>
        /// Toggles every group at every level, each parent before its subgroups; a null group
        /// starts from the top-level groups, and with no grouping nothing happens.
        /// </summary>
        private void CollapseOrExpandAll(CollectionViewGroup inputGroup, bool bCollapseGroup)
        {
            var groups = inputGroup == null

                ? _dataGrid.Items.Groups != null
                    ? _dataGrid.Items.Groups
                    : null

                : inputGroup.GetItems();

            if (groups != null)
            {
                foreach (CollectionViewGroup item in groups)
                {
                    if (bCollapseGroup)
                        _dataGrid.CollapseGroup(item);
                    else _dataGrid.ExpandGroup(item);

                    if (!item.IsBottomLevel)
                    {
                        CollapseOrExpandAll(item, bCollapseGroup);
                    }
                }
            }
        }
        /// <summary>
        /// Marks the left-button release as handled so it stops routing further up the element
        /// tree.
        /// </summary>
        private void DefectNav_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// On right-click, selects the row under the pointer only when it is not already selected,
        /// so an existing multi-selection survives and the context menu acts on all of it.
        /// </summary>
        private void DefectNav_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var row = sender as DataRow;
            if (row == null)
            {
                return;
            }

            var ctxt = DataGridControl.GetDataGridContext(row);
            if (ctxt == null)
            {
                return;
            }

            var sourceModel = ctxt.GetItemFromContainer(row);

            // ItemsSource must be a CollectionView for this cast; the index found here becomes the
            // single selection.
            int iRow = ((CollectionView)_dataGrid.ItemsSource).IndexOf(sourceModel);



            if (!_dataGrid.SelectedItems.Contains(sourceModel))
            {
                _dataGrid.SelectedIndex = iRow;
            }
        }

        /// <summary>
        /// ViewLoaded reloads the model's entities before the count is read, and groups start fully
        /// collapsed.
        /// </summary>
        private void DefectNavigatorView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
            Model.PropertyChanged += Model_PropertyChanged;
            CollapseOrExpandAll(inputGroup: null, bCollapseGroup: true);
            _header.Model.DefectCount = Model.Entities.Count;
            _header.Model.IsBoundToDataCollection = true;
        }

        /// <summary>
        /// Groupings is raised when a grouping is switched on, so only the new bottom level is
        /// collapsed; Entities changes refresh the header count.
        /// </summary>
        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Groupings")
            {
                CollapseOrExpandBottomLevel(null, true);
            }

            if (e.PropertyName == "Entities")
            {
                _header.Model.DefectCount = Model.Entities.Count;
            }

        }

        /// <summary>
        /// Mirrors the Loaded handler so the model stops receiving events and the header shows it
        /// is no longer bound.
        /// </summary>
        private void DefectNavigatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
            Model.PropertyChanged -= Model_PropertyChanged;
            _header.Model.IsBoundToDataCollection = false;
        }

        /// <summary>
        /// Each menu item's header text must match a DefectReportStatus name exactly, or Enum.Parse
        /// throws. The lazy Cast is enumerated twice, once to set the status on each selected
        /// report and again inside the commit.
        /// </summary>
        private void DefectReportStatus_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;

            var sourceModels = _dataGrid.SelectedItems.Cast<DefectReport>();
            foreach (var sourceModel in sourceModels)
            {
                sourceModel.Status = (DefectReportStatus)Enum.Parse(typeof(DefectReportStatus), item.Header.ToString());
            }

            Model.CommitDefectReports(sourceModels, "Status");
        }

        private void ExpandMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CollapseOrExpandAll(
                null,
                bCollapseGroup: false);
        }

        /// <summary>
        /// Clicking a group header replaces the selection with every report inside that group,
        /// including those in nested subgroups; a header with no item just clears the selection.
        /// </summary>
        private void groupHeader_selected(object sender, MouseEventArgs e)
        {
            var stackPanel = sender as StackPanel;
            if (stackPanel == null)
            {
                return;
            }

            var ctxt = DataGridControl.GetDataGridContext(stackPanel);
            var item = (GroupHeaderFooterItem) ctxt.GetItemFromContainer(stackPanel);

            ctxt.SelectedItems.Clear();

            if (!item.Equals(GroupHeaderFooterItem.Empty))
            {
                var group = ctxt.GetParentGroupFromItem(item);

                if (group != null)
                {
                    foreach (var i in group.Items)
                    {
                        if (i is CollectionViewGroup)
                        {
                            SelectRecurse(ctxt, (CollectionViewGroup)i);
                        }
                        else
                        {
                            ctxt.SelectedItems.Add(i);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A cleared picker yields a null value, which CommitRepairDate ignores.
        /// </summary>
        private void RepairDate_ValueChanged(object sender, RoutedEventArgs e)
        {
            var item = sender as DateTimePicker;

            var sourceModels = _dataGrid.SelectedItems.Cast<DefectReport>();
            Model.CommitRepairDate(sourceModels, item.Value);
        }
        /// <summary>
        /// Depth-first walk that adds each leaf item under the group to the selection.
        /// </summary>
        private void SelectRecurse(DataGridContext context, CollectionViewGroup group)
        {
            foreach (var i in group.Items)
            {
                if (i is CollectionViewGroup)
                {
                    SelectRecurse(context, (CollectionViewGroup)i);
                }
                else
                {
                    context.SelectedItems.Add(i);
                }
            }
        }

        #endregion Methods

        #region IProvideHeader Members

        public object HeaderInfo
        {
            get { return _header; }
        }

        #endregion IProvideHeader Members
    }
} //end ns
