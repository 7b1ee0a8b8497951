/*
 * Four tests of shell services. The first points Root.Instance.LocalDataPath at a fresh temp
 * folder and checks that DirectorySitesService lists an added site and reads back settings saved
 * under a bare id. The second checks that the CSV-backed spatial reference service lists a
 * projected UTM system but not the geographic WGS 84 code. The third converts a known WGS 84 point
 * to UTM through ProjNet. The fourth walks ActivationHistoryService back and forward through
 * ActivateEvent publications.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar;
using valtaZo.Sylar.Infrastructure;
using Xunit;

namespace Sylar.Tests.Shell
{
    public class ShellServicesTests
    {
        [Fact]
        public void DirectorySitesServiceReadsBackTheSettingsItSavedUnderTheBareId()
        {
            var root = Root.Instance;
            // LocalDataPath is set before the service is built, so the service works inside this
            // unique folder.
            root.LocalDataPath = Path.Combine(Path.GetTempPath(), "sylar-shell-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The using block disposes the service before the finally block deletes its
                // folder.
                using (var service = new DirectorySitesService(root))
                {
                    service.AddSite("Pit");
                    service.Save("Pit", "SiteController", new SiteControllerSettings { TimeZoneId = "UTC", Srid = 32756, GeoidHeight = 12.5 });

                    var loaded = service.LoadOrNew<SiteControllerSettings>("Pit", "SiteController");

                    Assert.Equal(new[] { "Pit" }, service.SiteNames);
                    // The file is named by the bare id, with no extension.
                    Assert.True(File.Exists(Path.Combine(service.SitesFolder, "Pit", "SiteController")));
                    Assert.Equal("UTC", loaded.TimeZoneId);
                    Assert.Equal(32756, loaded.Srid);
                    Assert.Equal(12.5, loaded.GeoidHeight);
                }
            }
            finally
            {
                // The delete is recursive and runs even when an assertion fails.
                Directory.Delete(root.LocalDataPath, true);
            }
        }

        [Fact]
        public void SrsServiceReadsTheProjectedSystemsOfSridCsv()
        {
            // Item1 is the SRID and Item2 its WKT text.
            var definitions = new WktCsvFileSpatialReferenceSystemService().GetSpatialReferenceSystemDefinitions().ToList();

            Assert.Contains(definitions, d => d.Item1 == 32756 && d.Item2.StartsWith("PROJCS[\"WGS 84 / UTM zone 56S\""));
            // 4326 is the geographic WGS 84 code, so it is expected to be missing from a list of
            // projected systems.
            Assert.DoesNotContain(definitions, d => d.Item1 == 4326);
        }

        [Fact]
        public void ProjNetConvertsAKnownPointFromWgs84ToUtm()
        {
            var service = new ProjNetCoordinateTransformService(new WktCsvFileSpatialReferenceSystemService());

            // X is longitude and Y is latitude in WGS 84. The expected UTM easting and northing
            // are checked to one decimal place.
            Assert.True(service.TryConvert(new SpatialLocation(151.2093, -33.8688, service.Wgs84), service.GetSpatialReferenceSystem(32756), out var utm));

            Assert.Equal(334368.6, utm.X, 1);
            Assert.Equal(6250948.3, utm.Y, 1);
        }

        [Fact]
        public void ActivationHistoryGoesBackAndForwardAndDropsTheForwardPartOnANewActivation()
        {
            var eventAggregator = new EventAggregator();
            var history = new ActivationHistoryService(eventAggregator);
            object activated = null;
            // Handlers on PublisherThread run inside the publishing call, so activated is already
            // set when ActivateBack returns. The handler also calls Add for each activation; the
            // final assertion shows these re-adds do not lengthen the history.
            eventAggregator.GetEvent<ActivateEvent>().Subscribe(e => { activated = e.Entity; history.Add(e.Entity); }, ThreadOption.PublisherThread, true);
            history.Add("a");
            history.Add("b");
            history.Add("c");

            history.ActivateBack();
            Assert.Equal("b", activated);
            history.ActivateBack();
            Assert.Equal("a", activated);
            history.ActivateForward();
            Assert.Equal("b", activated);

            // The current entry is "b", so adding "d" drops the forward entry "c": a, b, c becomes
            // a, b, d.
            history.Add("d");
            Assert.Equal(new object[] { "a", "b", "d" }, history.ActivationHistory);
        }
    }
}
