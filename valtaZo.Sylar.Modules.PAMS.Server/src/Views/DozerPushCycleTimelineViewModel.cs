/*
 * Presents the dozer push cycles of the one device a timeline row shows, as a filtered view over
 * the server's shared cycle collection. The filter runs again whenever the device changes. Loading
 * the view registers this instance with the server's push-cycle reference counter, and unloading
 * it releases that registration, so the two calls must stay paired.
 */
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class DozerPushCycleTimelineViewModel : DeviceTimelineViewModel
    {
        #region Private Members

        private readonly ServerRoot _serverRoot;
        private readonly Common.ListCollectionViewEx _dozerPushCycles;

        #endregion

        #region Constructors

        public DozerPushCycleTimelineViewModel (ServerRoot serverRoot) : base (serverRoot)
        {
            _serverRoot = serverRoot;

            // The filter reads Device each time it runs, so it admits nothing until a device is
            // set, and after that only cycles whose device Id equals that device's Id.
            _dozerPushCycles = new Common.ListCollectionViewEx(_serverRoot.DozerPushCycles)
            {
                Filter = o => Device != null && (o as DozerPushCycle).Device != null &&
                    (o as DozerPushCycle).Device.Id == Device.Id
            };
        }

        #endregion

        #region Protected Members

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();

            _dozerPushCycles.Refresh();
        }

        #endregion

        #region Public Members

        public override void ViewLoaded(Device device,
            Microsoft.Practices.Prism.ObservableObject<object> timelineStateRegionContext)
        {
            base.ViewLoaded(device, timelineStateRegionContext);

            _serverRoot.DozerPushCyclesReferenceCounter.Increment(this);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            _serverRoot.DozerPushCyclesReferenceCounter.Decrement(this);
        }

        #endregion

        #region Public Properties

        public ICollectionView DozerPushCycles { get => _dozerPushCycles; }

        #endregion
    }
}
