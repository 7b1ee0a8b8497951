/*
 * Keeps a filtered view of the shared timed status history that shows only the delay records of
 * the current device. Loading the view increments the history's reference counter and subscribes
 * to its changes, and unloading reverses both steps. The view refreshes when the device changes or
 * when a change includes a delay record.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Resources;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Unity;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class DelayTimedStatusTimelineViewModel : DeviceTimelineViewModel
    {
        private readonly ServerRoot _serverRoot;
        private readonly ListCollectionViewEx _delayTimedStatusHistory;

        public DelayTimedStatusTimelineViewModel(ServerRoot serverRoot)
            : base(serverRoot)
        {
            _serverRoot = serverRoot;
            _delayTimedStatusHistory = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            // The filter sees every record in the shared history; it hides other record types,
            // other devices' records, and every record while no device is set.
            _delayTimedStatusHistory.Filter = (o) =>
            {
                var record = o as TimedStatusRecord;

                return record is DelayTimedStatusRecord && this.Device != null && record.Device != null && record.Device.Id == this.Device.Id;
            };
        }

        protected override void OnDeviceChanged()
        {
            _delayTimedStatusHistory.Refresh();
        }

        public override void ViewLoaded(Device device, ObservableObject<Object> timelineStateContext)
        {
            base.ViewLoaded(device, timelineStateContext);
            // This Increment and the Decrement in ViewUnloaded must stay paired, and both pass
            // this instance.
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
        }

        private void ServerRoot_TimedStatusHistoryChanged(Object sender, EntitiesChangedEventArgs<TimedStatusRecord> e)
        {
            // Changes that contain no delay record cannot alter the filtered view, so they skip
            // the refresh.
            if (e.ChangedItems.Any(r => r is DelayTimedStatusRecord))
            {
                _delayTimedStatusHistory.Refresh();
                // Raised so that bindings re-read the view after its contents were refreshed.
                RaisePropertyChanged("DelayTimedStatusHistory");
            }
        }

        public ICollectionView DelayTimedStatusHistory
        {
            get { return _delayTimedStatusHistory; }
        }
    }
}
