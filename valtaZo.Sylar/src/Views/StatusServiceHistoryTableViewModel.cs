/*
 * Exposes the status service history as a view sorted on each item's Start property, largest value
 * first, for a history table to bind to.
 */
using System.ComponentModel;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Views
{
    class StatusServiceHistoryTableViewModel
    {
        readonly ICollectionView _statusHistory;

        public StatusServiceHistoryTableViewModel(StatusService statusService)
        {
            _statusHistory = new ListCollectionViewEx(statusService.History);
            _statusHistory.SortDescriptions.Add(new SortDescription("Start", ListSortDirection.Descending));
        }

        public ICollectionView StatusHistory
        {
            get
            {
                return _statusHistory;
            }
        }
    }
}
