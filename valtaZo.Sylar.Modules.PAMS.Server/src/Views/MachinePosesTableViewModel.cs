/*
 * Exposes the server root's machine pose collection and turns a polling flag into reference
 * counting on the server's machine pose counter.
 */
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// The machine poses for the diagnostics table; while IsPolling is on, the history poller fetches it.
    /// </summary>
    public class MachinePosesTableViewModel : NotificationObject
    {
        private readonly ReferenceCounter _referenceCounter;
        private bool _isPolling;

        public MachinePosesTableViewModel(ServerRoot serverRoot)
        {
            MachinePoses = serverRoot.MachinePoses;
            _referenceCounter = serverRoot.MachinePosesReferenceCounter;
        }

        public IndexedObservableCollection<MachinePose, long> MachinePoses { get; }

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
