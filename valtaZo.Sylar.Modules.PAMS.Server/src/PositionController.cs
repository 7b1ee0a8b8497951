/*
 * In replay (past) mode, sets the Position of each enabled device's unit from its GPS history at
 * the replay time. When the surrounding fixes are close in time and space, it interpolates
 * linearly toward the next fix. Positions are recomputed on start, on replay-time changes, on
 * switching into past mode and on position-history changes. While in past mode the controller
 * holds one reference on the server's position-history reference counter. It takes that reference
 * on entering past mode and releases it on returning to present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Sets the unit's Position according to a predefined rule.
    /// </summary>
    internal class PositionController
    {
        private readonly ServerRoot _serverRoot;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICoordinateTransformService _coordinateTransformService;

        private readonly Dictionary<Device, int> _positionIndexCache = new Dictionary<Device, int>();
        /// <summary>
        /// Fixes 61 seconds or more apart are never interpolated, because the comparison below is
        /// strict.
        /// </summary>
        private TimeSpan MaxTimeInterpolation = TimeSpan.FromSeconds(61);
        /// <summary>
        /// Compared with GroundDistance in the active site's coordinate units; fixes at least this
        /// far apart are not interpolated.
        /// </summary>
        private double MaxDistanceInterpolation = 1000;

        public PositionController(ServerRoot serverRoot, IEventAggregator eventAggregator, ICoordinateTransformService coordinateTransformService)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
            _serverRoot = serverRoot;
        }

        /// <summary>
        /// Starts the controller. Should be called after the position history has been loaded.
        /// </summary>
        public void Start()
        {
            RegisterEventHandlers();

            // If the controller starts in past mode, no mode change will announce it, so the
            // reference is taken here to pair with the later Decrement.
            if (Root.Instance.TimeMode == TimeMode.Past)
            {
                _serverRoot.PositionHistoryReferenceCounter.Increment(this);
                UpdatePositions();
            }
        }

        private void RegisterEventHandlers()
        {
            Root.Instance.TimeModeChanged += Instance_TimeModeChanged;
            Root.Instance.ReplayTimeChanged += Root_Instance_ReplayTimeChanged;
            _serverRoot.PositionHistoryChanged += ServerRoot_PositionHistoryChanged;
        }

        private void Root_Instance_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (Root.Instance.TimeMode == TimeMode.Past)
            {
                UpdatePositions();
            }
        }

        private void Instance_TimeModeChanged(object sender, System.EventArgs e)
        {
            if (Root.Instance.TimeMode == TimeMode.Present)
            {
                // Releases the reference taken on entering past mode; positions are no longer
                // updated from history.
                _serverRoot.PositionHistoryReferenceCounter.Decrement(this);
            }
            else
            {
                _serverRoot.PositionHistoryReferenceCounter.Increment(this);
                UpdatePositions();
            }
        }

        public void ServerRoot_PositionHistoryChanged(object sender, EntitiesChangedEventArgs<GpsPosition> e)
        {
            if (Root.Instance.TimeMode == TimeMode.Past)
            {
                UpdatePositions();
            }
        }

        private void UpdatePositions()
        {
            DateTime currentTime = Root.Instance.UtcReplayTime;

            // Disabled devices are skipped and keep whatever Position they last had.
            foreach (Device device in _serverRoot.MasterData.Devices.Where(d => d.IsEnabled))
            {
                try
                {
                    TimeSeries<GpsPosition> positions = _serverRoot.GetDeviceData(device).Positions;
                    int currentIndex;
                    // Picks the last fix at or before the replay time. If the replay time is
                    // before the first fix, the unit's Position is cleared below.
                    if (positions.TryGetIndexOfLastLessThanOrEqual(currentTime, out currentIndex))
                    {
                        // Interpolate between current and next position
                        GpsPosition currentPosition = positions.Values[currentIndex];

                        SpatialLocation currentLocation = currentPosition.GetLocation(Root.Instance.ActiveSite.Srs);
                        // The elevation is altitude minus the site's geoid height, kept nullable;
                        // a null result is stored as 0 in the Position.
                        double? currentElevation = (double?) currentPosition.Altitude - device.Unit.Site.GeoidHeight;
                        // The last fix has no successor and falls through to the uninterpolated
                        // position.
                        if (currentIndex < positions.Count - 1)
                        {
                            GpsPosition nextPosition = positions.Values[currentIndex + 1];

                            if (nextPosition.UtcDate - currentPosition.UtcDate < MaxTimeInterpolation)
                            {
                                SpatialLocation nextLocation = nextPosition.GetLocation(Root.Instance.ActiveSite.Srs);
                                double? nextElevation = (double?) nextPosition.Altitude - device.Unit.Site.GeoidHeight;

                                if (GroundDistance(currentLocation, nextLocation) < MaxDistanceInterpolation)
                                {
                                    // Interpolate
                                    double d = currentTime.Ticks - currentPosition.UtcDate.Ticks;
                                    // s is the elapsed fraction between the two fixes. For
                                    // example, with fixes at 10:00:00 and 10:00:20 and replay time
                                    // 10:00:05, d is 5 seconds of ticks and s = 0.25, so X =
                                    // currentX + 0.25·(nextX − currentX).
                                    double s = d/(nextPosition.UtcDate.Ticks - currentPosition.UtcDate.Ticks);

                                    Unit unit = device.Unit;
                                    // Only X, Y and elevation are interpolated; heading, track and
                                    // speed come from the earlier fix, and the timestamp is the
                                    // replay time.
                                    unit.Position = new Sylar.Infrastructure.Position(
                                        (nextLocation.X - currentLocation.X)*s + currentLocation.X,
                                        (nextLocation.Y - currentLocation.Y)*s + currentLocation.Y,
                                        ((nextElevation - currentElevation)*s + currentElevation)??0,
                                        currentPosition.Heading??0,
                                        currentPosition.Track??0,
                                         currentPosition.Speed??0,
                                        currentTime);
                                    // Skips the uninterpolated assignment below.
                                    continue;
                                }
                            }
                        }

                        // No interpolation
                        Unit sylarUnit = device.Unit;
                        // Uses the fix's own timestamp, not the replay time.
                        sylarUnit.Position = new Sylar.Infrastructure.Position(currentLocation.X, currentLocation.Y, currentElevation??0, currentPosition.Heading??0, currentPosition.Track??0, currentPosition.Speed??0 , currentPosition.UtcDate);
                    }
                    else
                    {
                        device.Unit.Position = null;
                    }
                }
                catch (Exception e)
                {
                    // A failure for one device is logged, and the loop carries on with the
                    // remaining devices.
                    Trace.TraceError("Failed to set position for device {0} (id={1}): {2}", device.Name, device.Id, e.Message);
                }
            }
        }

        /// <summary>
        /// Planar Euclidean distance in X and Y only, with elevation ignored. For example, (0,0)
        /// and (300,400) are 500 apart.
        /// </summary>
        private static double GroundDistance(SpatialLocation l1, SpatialLocation l2)
        {
            return Math.Sqrt((l2.X - l1.X) * (l2.X - l1.X) + (l2.Y - l1.Y) * (l2.Y - l1.Y));
        }

    }
}
