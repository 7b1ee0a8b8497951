/*
 * Exposes the server root's position history collection and turns a polling flag into reference
 * counting on the server's position history counter.
 */
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// The position history for the diagnostics table; while IsPolling is on, the history poller fetches it.
    /// </summary>
    public class PositionHistoryTableViewModel : NotificationObject
    {
        private readonly ReferenceCounter _referenceCounter;
        private bool _isPolling;

        public PositionHistoryTableViewModel(ServerRoot serverRoot)
        {
            PositionHistory = serverRoot.PositionHistory;
            _referenceCounter = serverRoot.PositionHistoryReferenceCounter;
        }

        public IndexedObservableCollection<GpsPosition, long> PositionHistory { get; }

        public bool IsPolling
        {
            get { return _isPolling; }
            set
            {
                // Only a real change touches the counter, so this instance holds at most one
                // reference. For example, setting true, true, false increments once, decrements
                // once and ends with no reference held.
                if (value != _isPolling)
                {
                    _isPolling = value;
                    if (value)
                        _referenceCounter.Increment(this);
                    else
                        _referenceCounter.Decrement(this);
                    RaisePropertyChanged("IsPolling");
                }
            }
        }
    }
}
