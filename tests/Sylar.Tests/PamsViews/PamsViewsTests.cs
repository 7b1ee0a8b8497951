/*
 * Drives the server module's loader-radii overlay, measure-area results, timeline summary,
 * activity navigator and unit-activity controller with hand-built devices, positions and events,
 * and checks what each view model counts or keeps. Several tests share the Root.Instance and
 * ServerRoot.Instance singletons, so NewDevice sets an active site only once, and the tests that
 * change shared state undo it afterwards. Areas are published through a Prism EventAggregator as
 * AreaEvent, in a WGS 84 system whose transform keeps coordinates unchanged, so test longitudes
 * and latitudes are compared to the area directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using valtaZo.Sylar.Modules.PAMS.Server.Views;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.ActivityNavigator;
using Xunit;

namespace Sylar.Tests.PamsViews
{
    public class PamsViewsTests
    {
        /// <summary>
        /// Shared by the map that Area builds and by Wgs84Only, which returns it for every lookup.
        /// </summary>
        private static readonly SpatialReferenceSystemInfo Srs = new SpatialReferenceSystemInfo(4326, "WGS 84", "deg", 1, new Wgs84Only());

        private static Device NewDevice(string name)
        {
            // Root.Instance is shared across tests, so the site is set only if no earlier test set
            // one.
            if (Root.Instance.ActiveSite == null)
                Root.Instance.ActiveSite = new Site { Name = "Test" };
            // The Id is the name's hash, so within one run the same name gives the same Id.
            return new Device { Id = name.GetHashCode(), Name = name };
        }

        /// <summary>
        /// Arguments are in left, top, right, bottom order, so Area(0, 3, 3, 0) is the square from
        /// 0 to 3 on both axes.
        /// </summary>
        private static AreaEventArgs Area(double left, double top, double right, double bottom) =>
            new AreaEventArgs { Map = new Map { Srs = Srs }, Area = new BoundingBox(left, top, right, bottom) };

        [Fact]
        public void LoaderRadiiOverlayCanBeLoadedAgainInLiveMode()
        {
            var server = new ServerRoot();
            var loader = server.MasterData.Devices.GetOrNewEntity(918101);
            loader.Name = "LDR-RADII";
            loader.IsEnabled = true;
            // A fresh Root and ServerRoot make the loader above the only device the overlay can
            // see.
            var overlay = new LoaderRadiiMapOverlayViewModel(new EventAggregator(), new Root(), server);
            var map = new Map { Srs = Srs };

            // Load, unload, load again: the single assert shows that the second load neither
            // duplicates nor loses the loader.
            overlay.ViewLoaded(map);
            overlay.ViewUnloaded();
            overlay.ViewLoaded(map);

            Assert.Single(overlay.LoadingRadii);
        }

        [Fact]
        public void MeasureAreaCountsThePositionsInsideTheAreaUpToTheDisplayTime()
        {
            var time = Root.UtcNow; // live mode: the display time is now
            var device = NewDevice("TRK-MEASURE");
            var hidden = NewDevice("TRK-HIDDEN");
            // The hidden unit's position lies inside the area and before the display time, so only
            // ShowRelatedData keeps it out of the count.
            hidden.Unit.ShowRelatedData = false;
            // UtcCreated is always 4 seconds after UtcDate, which is the 4.0 that AverageLatency
            // is expected to report.
            GpsPosition At(Device d, double lon, double lat, int minutes) => new GpsPosition(lat, lon, 0)
            {
                Id = lon.GetHashCode() ^ minutes ^ d.Name.GetHashCode(), Device = d,
                UtcDate = time.AddMinutes(minutes), UtcCreated = time.AddMinutes(minutes).AddSeconds(4)
            };
            var server = new ServerRoot();
            server.UpdatePositions(new[]
            {
                At(device, 1, 1, -2), At(device, 2, 2, -1),   // inside
                At(device, 9, 9, -1),                          // outside the area
                At(device, 1.5, 1.5, 60),                      // after the display time
                At(hidden, 1.5, 1.5, -1),                      // its unit's data is hidden
            });
            var events = new EventAggregator();
            var result = new PositionHistoryMeasureAreaResultView(events, Root.Instance, server);
            result.ViewLoaded();

            events.GetEvent<AreaEvent>().Publish(Area(0, 3, 3, 0));

            // Of the five positions, only those at (1,1) and (2,2) pass every filter.
            Assert.Equal(2, result.NumberOfPositions);
            Assert.Equal(4.0, result.AverageLatency);
            // Keeps the view model reachable up to here; Prism subscriptions hold subscribers
            // weakly by default, so a collection during the test could otherwise drop its handler.
            GC.KeepAlive(result);
        }

        [Fact]
        public void EventsMeasureAreaLeavesOutEventsOfHiddenEventCodes()
        {
            var time = Root.UtcNow; // live mode: the display time is now
            var device = NewDevice("TRK-EVENTS");
            var shown = new EventCodeInfo { Id = 1, Name = "Overspeed", ShowEvents = true };
            var hidden = new EventCodeInfo { Id = 2, Name = "Idle", ShowEvents = false };
            Event At(long id, EventCodeInfo code, double lon) => new Event
            {
                Id = id, Device = device, EventCodeInfo = code, UtcStart = time.AddMinutes(-1),
                StartPosition = new GpsPosition(1, lon, 0) { Device = device, UtcDate = time.AddMinutes(-1) }
            };
            var server = new ServerRoot();
            // Events 901 and 902 are shown and inside the area; 903 is inside, but its code hides
            // it; 904 is shown but at longitude 9, outside the area.
            server.UpdateEvents(new[] { At(901, shown, 1), At(902, shown, 2), At(903, hidden, 1), At(904, shown, 9) });
            var events = new EventAggregator();
            var result = new EventsMeasureAreaViewModel(events, Root.Instance, server);
            result.ViewLoaded();

            events.GetEvent<AreaEvent>().Publish(Area(0, 3, 3, 0));

            Assert.Equal(2, result.NumberOfEvents);
            GC.KeepAlive(result);
        }

        [Fact]
        public void EventsTimelineSummaryCountsTheEventsBySeverityUpToTheDisplayTime()
        {
            var now = Root.UtcNow;
            var device = NewDevice("TRK-SUMMARY");
            Event At(long id, byte severity, int minutes) => new Event { Id = id, Device = device, Severity = severity, UtcStart = now.AddMinutes(minutes) };
            var server = new ServerRoot();
            server.UpdateEvents(new[] { At(1, 200, -5), At(2, 192, -5), At(3, 150, -5), At(4, 64, -5), At(5, 10, -5), At(6, 250, 60) });
            var summary = new EventsTimelineSummaryViewModel(server, Root.Instance);

            summary.Update();

            // Expected: 200 and 192 count as urgent, 150 as high, 64 as low and 10 as journal; the
            // 250 event starts an hour after the display time and is left out.
            Assert.Equal((2, 1, 1, 1), (summary.UrgentSeverityEventsCount, summary.HighSeverityEventsCount, summary.LowSeverityEventsCount, summary.JournalEventsCount));
        }

        [Fact]
        public void AnActivityThatEndsLeavesTheActiveActivities()
        {
            var record = new ActivityTimedStatusRecord { Id = 9301, Device = NewDevice("TRK-ACTIVITY"), IsEnabled = true, IsActive = true, UtcStart = Root.UtcNow.AddHours(-1) };
            ServerRoot.Instance.UpdateTimedStatusRecords(new TimedStatusRecord[] { record });
            var navigator = new ActivityNavigatorViewModel();
            // The navigator is loaded after the record is in ServerRoot, and only then does
            // IsActive flip, so it must follow the change and not just the state at load.
            navigator.ViewLoaded();

            record.IsActive = false;

            Assert.Empty(navigator.ActiveActivities.Cast<object>());
            navigator.ViewUnloaded();
            // Takes the record out of the shared history so later tests do not see it.
            ServerRoot.Instance.TimedStatusHistory.Remove(record);
        }

        [Fact]
        public void ADisabledDeviceStopsBeingShownWhenTheReplaySettingIsSwitchedOff()
        {
            // The controller receives only an event aggregator, so the device goes into the shared
            // ServerRoot.Instance master data.
            var device = ServerRoot.Instance.MasterData.Devices.GetOrNewEntity(918102);
            device.Name = "TRK-DISABLED";
            // Replay mode is set for the setting under test; the finally block puts live mode back
            // for the other tests.
            Root.Instance.TimeMode = TimeMode.Past;
            try
            {
                new UnitIsActiveInTimeSpanController(new EventAggregator()).Start();
                // Switching true and then false makes a change the controller can react to,
                // whatever the setting held before.
                Settings.Default.ShowDisabledDevicesInReplayMode = true;

                Settings.Default.ShowDisabledDevicesInReplayMode = false;

                Assert.False(device.Unit.IsActiveInTimeSpan);
            }
            finally
            {
                Root.Instance.TimeMode = TimeMode.Present;
            }
        }

        /// <summary>A coordinate service that knows only WGS 84 and keeps coordinates as they are.</summary>
        private sealed class Wgs84Only : ICoordinateTransformService
        {
            /// <summary>
            /// Every lookup answers with Srs, and TryConvert keeps X and Y and only relabels the
            /// target system, so areas and positions are compared in raw degrees.
            /// </summary>
            public IReadOnlyCollection<SpatialReferenceSystemInfo> GetSpatialReferenceSystems() => new[] { Srs };
            public SpatialReferenceSystemInfo GetSpatialReferenceSystem(long srid) => Srs;
            public SpatialReferenceSystemInfo Wgs84 => Srs;
            public SpatialReferenceSystemInfo WorldMercator => Srs;
            public string GetName(SpatialReferenceSystemInfo srs) => "WGS 84";
            public string GetUnitName(SpatialReferenceSystemInfo srs, int dimension) => "degree";
            public string GetUnitAbbreviation(SpatialReferenceSystemInfo srs, int dimension) => "deg";
            public double GetUnitsPerMeter(SpatialReferenceSystemInfo srs, int dimension) => 1;
            public bool TryConvert(SpatialLocation location, SpatialReferenceSystemInfo targetSrs, out SpatialLocation result)
            {
                result = new SpatialLocation(location.X, location.Y, targetSrs);
                return true;
            }
        }
    }
}
