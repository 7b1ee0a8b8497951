/*
 * Gives each dashboard grid cell its own view model of type T, resolved from the Unity container
 * for the device shown in that row. SetupDataContext walks up from the cell content to the grid
 * cell presenter and that presenter's parent. It compares what it finds there with the row's
 * DashboardEntityViewModel, then either reuses the existing T or resolves a new one, passing the
 * row's device as the "device" constructor argument. The chosen view model is then bound with
 * BindDevice. A NullReferenceException raised along the way is caught and published as a
 * ReportIssueEvent instead of being thrown.
 */
using System;
using System.Windows;
using valtaZo.Sylar.Infrastructure;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public class ColumnViewModelHelper<T> where T : DataCellViewModelBase 
    {
        /// <summary>
        /// Used for every resolution in SetupDataContext, so each cell view model gets its
        /// dependencies from this same container.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;

        public ColumnViewModelHelper(IUnityContainer container)
        {
            _container = container;
            // Resolved once here; it is only used to report binding failures.
            _eventAggregator = _container.Resolve<IEventAggregator>();
        }

        public void SetupDataContext(FrameworkElement cellContent)
        {
            T viewModel = null;

            try
            {
                // The cell content sits in a template, so the presenter is two steps up: first its
                // TemplatedParent, then that element's logical Parent.
                FrameworkElement gridCellPresenter = (cellContent?.TemplatedParent as FrameworkElement)?.Parent as FrameworkElement;
                FrameworkElement elem = gridCellPresenter?.Parent as FrameworkElement;
                var rowDataContext = gridCellPresenter?.DataContext;

                // The presenter still holds the row's own model rather than a T, so this cell has
                // not been set up yet; the row model must be a DashboardEntityViewModel, or the
                // null dereference is caught below.
                if (!(rowDataContext is T))
                {
                    Views.Dashboards.DashboardEntityViewModel parentVm = rowDataContext as Views.Dashboards.DashboardEntityViewModel;
                    var vm = _container.Resolve<T>(new ParameterOverride("device", parentVm.Device));
                    vm.SetRowModel(parentVm);
                    // Both the presenter and the content get the new view model, so the next load
                    // of this cell takes the else branch.
                    gridCellPresenter.DataContext = vm;
                    cellContent.DataContext = vm;
                    viewModel = vm;
                }
                else
                {
                    // A content element with no DataContext under a presenter that already holds a
                    // T means the cell is being reused, possibly for a different row.
                    if (cellContent.DataContext == null)
                    {
                        cellContent.DataContext = rowDataContext;
                        Views.Dashboards.DashboardEntityViewModel parentVm = elem.DataContext as Views.Dashboards.DashboardEntityViewModel;
                        // Device ids are compared so a view model left over from another device is
                        // replaced. For example, a presenter holding a model for device 5 under a
                        // row for device 7 gets a fresh model for device 7.
                        if (parentVm != null && parentVm.Device.Id != (rowDataContext as T).RowModel.Device.Id)
                        {
                            var vm = _container.Resolve<T>(new ParameterOverride("device", parentVm.Device));
                            vm?.SetRowModel(parentVm);
                            gridCellPresenter.DataContext = vm;
                            cellContent.DataContext = vm;
                            viewModel = vm;
                        }
                    }

                    // When no replacement was made, the existing T on the presenter is bound
                    // again.
                    viewModel = viewModel ?? (rowDataContext as T);
                }

                viewModel?.BindDevice();
            }
            catch (NullReferenceException e)
            {
                // Null references from a missing visual parent or row model end here, so one bad
                // cell does not break the grid.
                _eventAggregator.GetEvent<ReportIssueEvent>()
                    .Publish(new ReportIssueEventArgs(this, "Error binding cell data in Maintenance dashboard", "iControl", IssueLevel.Error, e));
            }
        }
    }
}
