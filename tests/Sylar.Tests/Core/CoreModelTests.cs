/*
 * Tests for the core site-map model: bounding-box arithmetic, the change events raised when the
 * active site or time mode is switched, shift membership across midnight, map view transforms,
 * unit conversion, and saving layer metadata to a folder. Each test builds its own objects and
 * checks them against hand-worked numbers. A changed convention, such as which corner holds the
 * larger Y, therefore shows up as a wrong coordinate. Only the layer test touches the disk, in a
 * temporary folder it deletes afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;
using Xunit;

namespace Sylar.Tests.Core
{
    public class CoreModelTests
    {
        [Fact]
        public void BoundingBoxGrowsAroundPointsAndIntersects()
        {
            // A new box starts uninitialized; the first Union sets both corners to that point and
            // later ones widen them.
            var box = new BoundingBox();
            Assert.False(box.IsInitialized);
            box.Union(10, 50);
            box.Union(new Point(30, 20));

            // Upper-left holds the larger Y, so Y grows upward: after adding (10,50) and (30,20)
            // the corners are (10,50) and (30,20).
            Assert.Equal(new Point(10, 50), box.UpperLeft);
            Assert.Equal(new Point(30, 20), box.LowerRight);
            Assert.True(box.Contains(20, 30));
            Assert.False(box.Contains(31, 30));
            // 20 wide by 30 high gives 600.
            Assert.Equal(600, box.Area);
            // The overlap with (25,60)-(40,40) is x 25..30 and y 40..50, so 5 × 10 = 50; moving
            // its left edge to 31 leaves no overlap and area 0.
            Assert.Equal(50, box.Intersect(new BoundingBox(25, 60, 40, 40)).Area);
            Assert.Equal(0, box.Intersect(new BoundingBox(31, 60, 40, 40)).Area);
            // Corners given the wrong way round, left past right and top below bottom, make an
            // invalid box.
            Assert.False(new BoundingBox(30, 20, 10, 50).IsValid);
        }

        [Fact]
        public void ActivatingASiteRaisesChangingThenChanged()
        {
            var root = new Root();
            var first = new Site { Name = "North pit" };
            var second = new Site { Name = "South pit" };
            root.ActiveSite = first;
            var calls = new List<string>();
            // The changing handler records which site is still active, showing the event fires
            // before the switch and the changed event after it.
            root.ActiveSiteChanging += (s, e) => calls.Add($"changing {e.OldSite.Name}->{e.NewSite.Name}, active {root.ActiveSite.Name}");
            root.ActiveSiteChanged += (s, e) => calls.Add("changed, active " + root.ActiveSite.Name);

            root.ActiveSite = second;
            // Assigning the already active site again must raise neither event, so the expected
            // list holds exactly two entries.
            root.ActiveSite = second;

            Assert.Equal(new[] { "changing North pit->South pit, active North pit", "changed, active South pit" }, calls);
        }

        [Fact]
        public void ReplayShowsDataUpToTheReplayTime()
        {
            var root = new Root();
            TimeMode? oldMode = null;
            var changes = 0;
            root.TimeModeChanging += (s, e) => oldMode = e.OldTimeMode;
            root.TimeModeChanged += (s, e) => changes++;
            var replayTime = new DateTime(2016, 5, 10, 6, 0, 0, DateTimeKind.Utc);

            // Captured before the replay time is set: while still in Present mode the maximum
            // display time follows the clock, not the replay time.
            var now = DateTime.UtcNow;
            root.UtcReplayTime = replayTime;
            Assert.True(root.MaximumUtcDisplayTime >= now);
            // Only switching to Past makes the replay time the upper limit; the changing event
            // reports Present as the old mode and the changed event fires once.
            root.TimeMode = TimeMode.Past;

            Assert.Equal(TimeMode.Present, oldMode);
            Assert.Equal(1, changes);
            Assert.Equal(replayTime, root.MaximumUtcDisplayTime);
        }

        [Fact]
        public void NightShiftRunsPastMidnight()
        {
            // 18:00 plus 12 hours ends at 06:00 the next day, and the end is exclusive: 23:00 and
            // 05:59 are in the shift, 06:00 and 17:00 are not.
            var night = new Shift { Name = "Night", StartTimeOfDay = TimeSpan.FromHours(18), Duration = TimeSpan.FromHours(12) };

            Assert.True(night.IsInShift(new DateTime(2016, 5, 10, 23, 0, 0)));
            Assert.True(night.IsInShift(new DateTime(2016, 5, 11, 5, 59, 0)));
            Assert.False(night.IsInShift(new DateTime(2016, 5, 11, 6, 0, 0)));
            Assert.False(night.IsInShift(new DateTime(2016, 5, 11, 17, 0, 0)));
        }

        [Fact]
        public void MapShowsTheAreaAroundItsLookAt()
        {
            var map = new Map { ViewSize = new Size(1000, 500) };
            map.ViewState.Set(500, new Point(2000, 7000));

            // With these settings one view pixel is one map unit, so the 1000 × 500 view spans
            // 1500..2500 in X and 6750..7250 in Y around the look-at (2000, 7000).
            var box = map.GetBoundingBox();

            Assert.Equal(1.0, map.GetGroundResolution(), 9);
            Assert.Equal(1500, box.UpperLeft.X, 6);
            Assert.Equal(7250, box.UpperLeft.Y, 6);
            Assert.Equal(2500, box.LowerRight.X, 6);
            Assert.Equal(6750, box.LowerRight.Y, 6);
            // At yaw 90 a point 100 units north of the look-at lands 100 pixels right of the view
            // centre (500, 250), at (600, 250), and GetMapPosition maps it back to Y 7100.
            map.Yaw = 90;
            var turned = map.GetViewPosition(new Point(2000, 7100));
            Assert.Equal(600, turned.X, 6);
            Assert.Equal(250, turned.Y, 6);
            Assert.Equal(7100, map.GetMapPosition(turned).Y, 6);
        }

        [Fact]
        public void FahrenheitConvertsThroughCelsius()
        {
            Assert.Equal(100, UnitOfMeasureInfoBase.Convert(212, UnitOfTemperatureInfo.Fahrenheit, UnitOfTemperatureInfo.Celsius), 9);
            // FindUnitById returns the same static unit instance, not an equal copy.
            Assert.Same(UnitOfSpeedInfo.MilesPerHour, UnitOfSpeedInfo.FindUnitById("mph"));
        }

        [Fact]
        public void MapLayerInfoSavesAndLoadsItself()
        {
            var folder = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                new MapLayerInfo
                {
                    SourcePath = "pit.ecw", Format = "bitmap-tile-pyramid", Srid = 32755, Index = 3, OriginalBitmapWidth = 300,
                    BoundingBox = new BoundingBox(1000, 5000, 1600, 4600), DateImported = new DateTime(2016, 5, 10), Folder = folder
                }.SaveWithRetry(folder, 2);

                var info = MapLayerInfo.Load(folder);

                // The expected values are boxed with their exact types (long, int, uint), because
                // boxed numbers of different types never compare equal.
                Assert.Equal(new object[] { "pit.ecw", "bitmap-tile-pyramid", 32755L, 3, 300u, new DateTime(2016, 5, 10) },
                    new object[] { info.SourcePath, info.Format, info.Srid, info.Index, info.OriginalBitmapWidth, info.DateImported });
                Assert.Equal(new Point(1600, 4600), info.BoundingBox.LowerRight);
                // Load does not restore Folder, so it stays null even though it was set before
                // saving.
                Assert.Null(info.Folder);

                // An uninitialized box must still read back as uninitialized.
                new MapLayerInfo { BoundingBox = new BoundingBox() }.SaveWithRetry(folder, 2);
                Assert.False(MapLayerInfo.Load(folder).BoundingBox.IsInitialized);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
