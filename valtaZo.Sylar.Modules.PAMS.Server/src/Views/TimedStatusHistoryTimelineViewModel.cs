/*
 * Exposes seven filtered views over the one shared ServerRoot.TimedStatusHistory collection, each
 * holding the records of the current device. Six views each select one record type. The seventh
 * takes every record that is none of those six types, so each record of the device lands in
 * exactly one view. The filters read Device when they run, so OnDeviceChanged refreshes all seven
 * to re-filter after the device changes. ViewLoaded and ViewUnloaded increment and decrement the
 * timed-status-history reference counter for this instance.
 */
using System.ComponentModel;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    class TimedStatusHistoryTimelineViewModel : DeviceTimelineViewModel
    {
        #region Fields

        readonly ServerRoot _serverRoot;
        readonly ListCollectionViewEx _hostUpTimeTimedStatusHistory;
        readonly ListCollectionViewEx _operatorTimedStatusHistory;
        readonly ListCollectionViewEx _activityTimedStatusHistory;
        readonly ListCollectionViewEx _delayTimedStatusHistory;
        readonly ListCollectionViewEx _utilisationRecords;
        readonly ListCollectionViewEx _productionStateRecords;
        readonly ListCollectionViewEx _micsTimedStatusRecords;

        #endregion

        #region Constructors

        /// <summary>
        /// Every view wraps the same source collection, and only the filter differs, so records
        /// added to the history reach whichever views their type and device match.
        /// </summary>
        public TimedStatusHistoryTimelineViewModel(ServerRoot serverRoot) : base(serverRoot)
        {
            _serverRoot = serverRoot;
            _hostUpTimeTimedStatusHistory = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            _hostUpTimeTimedStatusHistory.Filter = 
                o =>
                {
                    // Records match when they are of the view's type and their device Id equals
                    // the current Device's Id. Devices are matched by Id, not by reference. With
                    // no current device, or a record with no device, the record is excluded.
                    var record = o as TimedStatusRecord;
                    return record is HostUpTimedStatusRecord &&
                        Device != null && 
                        record.Device != null && 
                        record.Device.Id == Device.Id;
                };
            _operatorTimedStatusHistory = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            _operatorTimedStatusHistory.Filter =
                o =>
                {
                    var record = o as TimedStatusRecord;
                    return record is OperatorTimedStatusRecord &&
                        Device != null &&
                        record.Device != null &&
                        record.Device.Id == Device.Id;
                };
            _activityTimedStatusHistory = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            _activityTimedStatusHistory.Filter = 
                o =>
                {
                    var record = o as TimedStatusRecord;
                    return record is ActivityTimedStatusRecord &&
                        Device != null &&
                        record.Device != null &&
                        record.Device.Id == Device.Id;
                };
            _delayTimedStatusHistory = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            _delayTimedStatusHistory.Filter = 
                o =>
                {
                    var record = o as TimedStatusRecord;
                    return record is DelayTimedStatusRecord &&
                        Device != null &&
                        record.Device != null &&
                        record.Device.Id == Device.Id;
                };
            _utilisationRecords = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            _utilisationRecords.Filter =
                o =>
                {
                    var record = o as TimedStatusRecord;
                    return record is UtilisationRecord &&
                        Device != null &&
                        record.Device != null &&
                        record.Device.Id == Device.Id;
                };
            _productionStateRecords = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            _productionStateRecords.Filter =
                o =>
                {
                    var record = o as TimedStatusRecord;
                    return record is ProductionStateRecord &&
                        Device != null &&
                        record.Device != null &&
                        record.Device.Id == Device.Id;
                };
            _micsTimedStatusRecords = new ListCollectionViewEx(_serverRoot.TimedStatusHistory);
            _micsTimedStatusRecords.Filter =
                o =>
                {
                    // This is the catch-all view. A record passes when it is none of the six types
                    // selected above and belongs to the current device by Id.
                    var record = o as TimedStatusRecord;
                    return !(record is HostUpTimedStatusRecord) && 
                        !(record is OperatorTimedStatusRecord) && 
                        !(record is ActivityTimedStatusRecord) && 
                        !(record is DelayTimedStatusRecord) && 
                        !(record is UtilisationRecord) && 
                        !(record is ProductionStateRecord) && 
                        Device != null &&
                        record.Device != null &&
                        record.Device.Id == Device.Id;
                };
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Each filter closes over Device, so the views keep their old contents until refreshed.
        /// Refreshing all seven re-runs the filters against the new device.
        /// </summary>
        protected override void OnDeviceChanged()
        {
            _hostUpTimeTimedStatusHistory.Refresh();
            _operatorTimedStatusHistory.Refresh();
            _activityTimedStatusHistory.Refresh();
            _delayTimedStatusHistory.Refresh();
            _utilisationRecords.Refresh();
            _productionStateRecords.Refresh();
            _micsTimedStatusRecords.Refresh();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// This instance is counted only after the base has handled the device and the timeline
        /// context.
        /// </summary>
        public override void ViewLoaded(Device device, ObservableObject<object> timelineStateContext)
        {
            base.ViewLoaded(device, timelineStateContext);
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
        }

        /// <summary>
        /// The decrement pairs with the increment in ViewLoaded.
        /// </summary>
        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
        }
        #endregion

        #region Data Access 

        /// <summary>
        /// The views are exposed as ICollectionView for binding, while the fields keep the concrete
        /// ListCollectionViewEx type.
        /// </summary>
        public ICollectionView HostUpTimeTimedStatusHistory
        {
            get { return _hostUpTimeTimedStatusHistory; }
        }

        public ICollectionView OperatorTimedStatusHistory
        {
            get { return _operatorTimedStatusHistory; }
        }

        public ICollectionView ActivityTimedStatusHistory
        {
            get { return _activityTimedStatusHistory; }
        }

        public ICollectionView DelayTimedStatusHistory
        {
            get { return _delayTimedStatusHistory; }
        }

        public ICollectionView UtilisationRecords
        {
            get { return _utilisationRecords; }
        }

        public ICollectionView ProductionStateRecords
        {
            get { return _productionStateRecords; }
        }

        public ICollectionView MiscTimedStatusRecords
        {
            get { return _micsTimedStatusRecords; }
        }

        #endregion
    }
}
