/*
 * Start subscribes to the main map's view state. Each change stops the 30-second timer and
 * restarts it if the look-at point lies outside the active site's bounding box. On tick, if the
 * map is still outside, it publishes a ZoomToBoundingBoxEvent for the main map with 10% relative
 * margins.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar
{
    /// <summary>
    /// While the main map is locked to the site's bounding box (preferences), a main map left outside that box
    /// returns to it after a while.
    /// </summary>
    internal class ReturnToSiteBoundingBoxController
    {
        private static readonly TimeSpan ReturnDelay = TimeSpan.FromSeconds(30);
        private readonly IEventAggregator _eventAggregator;
        private readonly ICoordinateTransformService _coordinateTransformService;
        private readonly Root _root;
        /// <summary>
        /// Used as a one-shot delay, since it is stopped on every view change and on its own tick.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = ReturnDelay };

        public ReturnToSiteBoundingBoxController(IEventAggregator eventAggregator, ICoordinateTransformService coordinateTransformService, Root root)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
            _root = root;
            _timer.Tick += Timer_Tick;
        }

        public void Start()
        {
            _root.MainMap.ViewState.PropertyChanged += ViewState_PropertyChanged;
        }

        private bool IsOutsideSiteBoundingBox()
        {
            var site = _root.ActiveSite;
            var map = _root.MainMap;
            // A lock that is off, or a missing site, bounding box or SRS, all count as inside, so
            // nothing is scheduled.
            if (!Settings.Default.IsMainMapLockedToSiteBoundingBox || site == null || !site.HasBoundingBox || site.Srs == null || map.Srs == null)
                return false;
            return !site.BoundingBox.Contains(_coordinateTransformService.Convert(map.ViewState.LookAt, map.Srs, site.Srs));
        }

        private void ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Stopping first restarts the full delay, so the return happens only after the view
            // stays outside for 30 seconds.
            _timer.Stop();
            if (IsOutsideSiteBoundingBox())
                _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            // Checked again because the setting, site or box may have changed without any view
            // change.
            if (!IsOutsideSiteBoundingBox())
                return;
            _eventAggregator.GetEvent<ZoomToBoundingBoxEvent>().Publish(new ZoomToBoundingBoxEventArgs
            {
                Sender = this,
                Map = _root.MainMap,
                BoundingBox = _root.ActiveSite.BoundingBox,
                Srs = _root.ActiveSite.Srs,
                MarginType = BoundingBoxMarginType.Relative,
                LeftMargin = 0.1,
                TopMargin = 0.1
            });
        }
    }
}
