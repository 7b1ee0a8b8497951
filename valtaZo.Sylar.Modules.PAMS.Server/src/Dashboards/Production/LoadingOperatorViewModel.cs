/*
 * Presents the operator status records of the device shown on a timeline view, along with the time
 * that view should treat as now. A filtered view over the server's shared timed status history
 * keeps only operator records whose device id matches Device. It is refreshed when the device
 * changes, or when a history change includes operator records. ViewLoaded and ViewUnloaded must be
 * paired, since they increment and decrement the history reference counter and attach and detach
 * the event handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class LoadingOperatorViewModel : DeviceTimelineViewModel
    {
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        private readonly ListCollectionViewEx _operatorTimedStatusHistory;

        public LoadingOperatorViewModel(ServerRoot serverRoot, Root root)
            : base(serverRoot)
        {
            _serverRoot = serverRoot;
            _root = root;

            _operatorTimedStatusHistory = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            // The filter reads Device each time it runs, so a new device only takes effect after
            // Refresh; while Device is null, no record passes.
            _operatorTimedStatusHistory.Filter =
                o =>
                {
                    TimedStatusRecord tsr = o as TimedStatusRecord;
                    return tsr is OperatorTimedStatusRecord && Device != null && tsr.Device != null &&
                           tsr.Device.Id == Device.Id;
                };
        }

        public override void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateContext)
        {
            base.ViewLoaded(device, timelineStateContext);
            // Registers this instance with the history reference counter; ViewUnloaded releases it
            // with the same instance.
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
            _root.ReplayTimeChanged += Root_ReplayTimeChanged;
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
            _root.ReplayTimeChanged -= Root_ReplayTimeChanged;
        }

        private void Root_ReplayTimeChanged(object sender, EventArgs e)
        {
            // CurrentTime has no backing field, so raising the change is what makes bindings
            // re-read the replay time.
            RaisePropertyChanged("CurrentTime");
        }

        private void ServerRoot_TimedStatusHistoryChanged(object sender, EntitiesChangedEventArgs<TimedStatusRecord> e)
        {
            // Changes holding only other record kinds are ignored, so the view is not refreshed
            // for them.
            if (e.ChangedItems.Any(r => r is OperatorTimedStatusRecord))
            {
                _operatorTimedStatusHistory.Refresh();
                RaisePropertyChanged("OperatorTimedStatusHistory");
            }
        }

        protected override void OnDeviceChanged()
        {
            _operatorTimedStatusHistory.Refresh();
        }

        public ICollectionView OperatorTimedStatusHistory
        {
            get { return _operatorTimedStatusHistory; }
        }

        public DateTime CurrentTime
        {
            // Present mode returns the wall clock in UTC; any other mode returns the replay time.
            get { return _root.TimeMode == TimeMode.Present ? DateTime.UtcNow : _root.UtcReplayTime; }
        }
    }
}
