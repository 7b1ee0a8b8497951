/*
 * Exposes UtilisationRecords, a filtered view over the server root's TimedStatusHistory that shows
 * only UtilisationRecord entries for the current device. It holds a count on
 * TimedStatusHistoryReferenceCounter between ViewLoaded and ViewUnloaded.
 */
using System.ComponentModel;
using valtaZo.Sylar.Common;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class UtilisationTimedStatusHistoryTimelineViewModel : DeviceTimelineViewModel
    {
        private readonly ServerRoot _serverRoot;
        private readonly ListCollectionViewEx _utilisationRecords;

        public UtilisationTimedStatusHistoryTimelineViewModel(ServerRoot serverRoot)
            : base(serverRoot)
        {
            _serverRoot = serverRoot;
            _utilisationRecords = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            // The filter reads Device each time it runs. With no device nothing passes, and
            // records without a device are skipped; matching is by Id.
            _utilisationRecords.Filter = o => o is UtilisationRecord && Device != null && (o as TimedStatusRecord).Device != null && (o as TimedStatusRecord).Device.Id == Device.Id;
        }

        /// <summary>
        /// Refresh runs the filter again over the source, because changing Device alone does not
        /// re-check items already in the view.
        /// </summary>
        protected override void OnDeviceChanged()
        {
            _utilisationRecords.Refresh();
        }

        #region IViewModel

        public override void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateContext)
        {
            base.ViewLoaded(device, timelineStateContext);
            // Pairs with the decrement in ViewUnloaded, so the count is held only while the view
            // is loaded.
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
        }

        #endregion
        #region Properties

        public System.ComponentModel.ICollectionView UtilisationRecords
        {
            get { return _utilisationRecords; }
        }
        #endregion
    }
}
