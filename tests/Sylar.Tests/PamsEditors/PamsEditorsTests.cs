/*
 * Exercises the PAMS editor code in two groups: CSV importers and the CSV exporter against
 * temporary files, and round trips through DataService to a PamsServerStub listening on a free
 * local port. PamsEditorsTests gives each test instance its own temporary folder, which Csv fills
 * and Dispose removes. PamsEditorsServerTests starts the stub in its constructor with a one-hour
 * token, and its Poll helper turns the server's master data into entities. The as-built tests
 * drive private methods of AsBuiltToolViewModel by name through Invoke. Several tests assign
 * Root.Instance.ActiveSite, which is static state shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using PelleTor;
using Stubs.PamsServer;
using Sylar.Tests.PamsServer;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Windows;
using Xunit;
using Dto = valtaZo.PAMS.DataAccess;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;
using DelayCode = valtaZo.Sylar.Modules.PAMS.Server.DelayCode;
using DeviceType = valtaZo.Sylar.Modules.PAMS.Server.DeviceType;
using Geofence = valtaZo.Sylar.Modules.PAMS.Server.Geofence;
using MasterData = valtaZo.Sylar.Modules.PAMS.Server.MasterData;

namespace Sylar.Tests.PamsEditors
{
    public class PamsEditorsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh folder under
        /// the temp path.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// The recursive delete also removes every CSV file that Csv wrote into the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Writes each argument as one line of a new randomly named .csv file. With no arguments it
        /// creates an empty file, which the export test then overwrites.
        /// </summary>
        private string Csv(params string[] lines)
        {
            var path = Path.Combine(_dir, Path.GetRandomFileName() + ".csv");
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Names the importers must resolve: device TRK01 has id 101, type Truck has id 1, Pit has
        /// id 1, its child Ramp has id 2, and delay code Crib has id 7.
        /// </summary>
        private static MasterData SiteMasterData()
        {
            var md = new MasterData();
            md.Devices.Add(new Device { Id = 101, Name = "TRK01" });
            md.DeviceTypes.Add(new DeviceType { Id = 1, Name = "Truck" });
            var pit = new Geofence { Id = 1, Name = "Pit" };
            md.Geofences.Add(pit);
            // The parent link lets the speed-limit import below resolve "Pit_Ramp" to Ramp, which
            // has id 2.
            md.Geofences.Add(new Geofence { Id = 2, Name = "Ramp", Parent = pit });
            md.DelayCodes.Add(new DelayCode { Id = 7, Name = "Crib" });
            return md;
        }

        [Fact]
        public void EachCsvImporterReadsASmallFile()
        {
            // The assertion reads the second result as the Load_Wait row, so the underscore splits
            // parent from child: the row becomes "Wait" under "Load", and state 2 maps to
            // NonWorking.
            var activities = new CsvActivityImporter().Import(Csv("name,code,state", "Load,L,1", "Load_Wait,LW,2")).ToList();
            Assert.Equal(("Wait", "LW", WorkState.NonWorking, "Load"), (activities[1].Name, activities[1].Code, activities[1].WorkState, activities[1].Parent.Name));

            // This file has no header row, and the fourth field "true" becomes IsPlanned.
            var delayCodes = new CsvDelayCodeImporter().Import(Csv("Crib,C,2,true")).ToList();
            Assert.Equal(("Crib", "C", true), (delayCodes[0].Name, delayCodes[0].Code, delayCodes[0].IsPlanned));

            // The second row "Ore_Waste" yields the name "Waste", a density of 1.8 and IsWaste
            // true.
            var materials = new CsvMaterialImporter().Import(Csv("Ore,O,2.5,false", "Ore_Waste,W,1.8,true")).ToList();
            Assert.Equal(("Waste", 1.8, true), (materials[1].Name, materials[1].Density, materials[1].IsWaste));

            // The quoted field keeps its inner space, so the name is "Jane Doe" rather than being
            // split.
            var operators = new CsvOperatorImporter().Import(Csv("\"Jane Doe\",jdoe")).ToList();
            Assert.Equal(("Jane Doe", "jdoe"), (operators[0].Name, operators[0].Code));

            // The three rows share the name Pit and are expected to merge into one geofence with
            // three vertices. Single fails if they come back as more than one.
            var latLon = new CsvPamsLatLonGeofenceImporter().Import(Csv("Pit,1,-23.5,148.1", "Pit,2,-23.6,148.2", "Pit,3,-23.6,148.1")).Single();
            Assert.Equal(("Pit", 3), (latLon.Name, latLon.Vertices.Length));

            // The Vulcan importer is given Root.Instance, so an active site is assigned first.
            Root.Instance.ActiveSite = new Site { Name = "Mine" };
            // OffsetTransform divides X and Y by 1000, so (1000, 2000) becomes (1, 2). The fifth
            // field "D" becomes the code.
            var vulcan = new CsvVulcanENGeofenceImporter(new OffsetTransform(), Root.Instance).Import(Csv("Dump,1000,2000,1,D", "Dump,1010,2000,2,D", "Dump,1010,2010,3,D")).Single();
            Assert.Equal(("Dump", "D", 3), (vulcan.Name, vulcan.Code, vulcan.Vertices.Length));

            var md = SiteMasterData();
            // Fields are device, type, loaded, geofence, limit, infringement and name. The first
            // row leaves type empty, and the second also leaves infringement empty. The results
            // keep file order, so index 0 is "Ramp limit".
            var speed = new CsvSpeedLimitRuleImporter(Root.Instance).Import(Csv("device,type,loaded,geofence,limit,infringement,name", "TRK01,,true,Pit_Ramp,10,12,Ramp limit", "TRK01,,true,Pit,25,,Pit limit"), md);
            Assert.Equal((101L, 2L, "Ramp limit", true), (speed[0].Device1.Id, speed[0].Geofence.Id, speed[0].Name, speed[0].LoadedVehicleOnly));
            Assert.Equal("Pit limit", speed[1].Name);

            // The empty first field gives no device. "Truck" and "Crib" resolve through the master
            // data to ids 1 and 7.
            var map = new CsvDelayCodeMapImporter().Import(Csv(",Truck,Crib"), md).Single();
            Assert.Equal((1L, 7L), (map.DeviceType1.Id, map.DelayCode.Id));
        }

        [Fact]
        public void AMalformedLineIsReportedWithItsNumber()
        {
            var ex = Assert.Throws<FileFormatException>(() => new CsvMaterialImporter().Import(Csv("name,code,density,waste", "Ore,O,2.5,false", "Clay,C,heavy,false")).ToList());
            Assert.StartsWith("Error reading line 3", ex.Message);

            // The second line has a name but no login field, and the error message ends with its
            // line number.
            ex = Assert.Throws<FileFormatException>(() => new CsvOperatorImporter().Import(Csv("name,login", "Jane Doe")));
            Assert.EndsWith("line 2", ex.Message);
        }

        [Fact]
        public void AQuoteInANameIsDoubledInTheCsv()
        {
            // An empty file is created first. WriteFile writes a header and then one row, so index
            // 1 below is that row.
            var path = Csv();
            CsvExport.WriteFile(path, new[] { new valtaZo.Sylar.Modules.PAMS.Server.TruckLoadCycle { Id = 1, Device = new Device { Id = 101, Name = "Truck \"A\"" } } });

            // The name Truck "A" is wrapped in quotes with each inner quote doubled, and the
            // device id follows unquoted in the next column.
            Assert.Contains("\"Truck \"\"A\"\"\",101", File.ReadAllLines(path)[1]);
        }
    }

    /// <summary>
    /// Runs editor round trips against the stub. Each test gets its own stub and token because
    /// xUnit creates a fresh instance per test.
    /// </summary>
    public class PamsEditorsServerTests : IDisposable
    {
        private readonly PamsServerStub _server = new PamsServerStub();
        private readonly SessionToken _token;

        public PamsEditorsServerTests()
        {
            var port = PamsTestSupport.FreePort();
            _server.Start(port);
            // The token is issued by the stub itself and stays valid for one hour.
            _token = new SessionToken("127.0.0.1") { Port = port, AccessToken = _server.CreateToken(TimeSpan.FromHours(1)) };
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// With no timestamp it requests all master data (ListFilter.Any). With a timestamp it
        /// requests only entities modified since then. The result is merged into md using UTC.
        /// </summary>
        private MasterData Poll(MasterData md, DateTime? modified) =>
            MasterDataTranslator.ToEntity(new DataService().GetMasterData(_token, modified.HasValue ? ListFilter.ModifiedOnly : ListFilter.Any, modified), md, TimeZoneInfo.Utc);

        [Fact]
        public void AnEditedRuleIsCommittedAndReadBackInTheNextMasterDataPoll()
        {
            // A full poll, where the stub is expected to serve exactly one speed-limit rule.
            var md = Poll(new MasterData(), null);
            var rule = md.SpeedLimitRules.Single();
            // The rule's timestamp is taken before the edit, so the modified-only poll after the
            // commit includes the changed rule.
            var lastModified = rule.UtcLastModified;
            rule.SpeedLimit = 17.25;

            var dto = SpeedLimitRuleTranslator.ToDTO(rule);
            new DataService().CommitEntities(_token, new Dto.ListEntityBase[] { dto });
            // A fresh MasterData ensures the rule read back comes only from the modified-only
            // poll.
            var next = Poll(new MasterData(), lastModified);

            Assert.Equal(17.25, next.SpeedLimitRules.Single().SpeedLimit);
        }

        [Fact]
        public void AnAcknowledgedEventIsStoredOnTheServer()
        {
            // Only the id and the acknowledgement time are set. The server is expected to report
            // event 5 as acknowledged afterwards.
            var ack = new Event { Id = 5, UtcAcknowledgedDate = DateTime.UtcNow };
            new DataService().CommitEntities(_token, new[] { EventTranslator.ToDTO(ack) });

            var read = new DataService().GetActiveEvents(_token).Single(e => e.Id == 5);
            Assert.True(read.IsAcknowledged);
        }

        [Fact]
        public void ImportedRulesAreCommittedAndReadBackInTheNextMasterDataSync()
        {
            // The raw DTO is kept so that its Modified timestamp can drive the follow-up poll.
            var first = new DataService().GetMasterData(_token, ListFilter.Any, null);
            var md = MasterDataTranslator.ToEntity(first, new MasterData(), TimeZoneInfo.Utc);
            Root.Instance.ActiveSite = new Site { Name = "Mine" };
            var csv = Path.GetTempFileName();
            // One headerless row: device TRK01, no type, loaded false, geofence Pit, limit 25,
            // infringement 30, name "Pit limit".
            File.WriteAllLines(csv, new[] { "TRK01,,false,Pit,25,30,Pit limit" });
            var rules = new CsvSpeedLimitRuleImporter(Root.Instance).Import(csv, md);
            File.Delete(csv);

            // Only rules the import flagged as changed are translated and committed.
            new DataService().CommitEntities(_token, rules.Where(r => r.IsChanged).Select(SpeedLimitRuleTranslator.ToDTO).ToArray());
            // Polling into the same md lets the returned rule link to the device and geofence
            // entities already held there.
            var rule = Poll(md, first.Modified).SpeedLimitRules.Single(r => r.Name == "Pit limit");

            Assert.Equal(("TRK01", "Pit"), (rule.Device1.Name, rule.Geofence.Name));
        }

        [Fact]
        public void EventsAreExportedToCsv()
        {
            var md = Poll(new MasterData(), null);
            Root.Instance.ActiveSite = new Site { Name = "Mine", Srs = new SpatialReferenceSystemInfo(1, "Grid", "m", 1, new OffsetTransform()) };
            var path = Path.GetTempFileName();
            // All four filter arguments are null. Each event DTO is turned into an entity against
            // md before export.
            CsvExport.WriteFile(path, new DataService().GetEvents(_token, null, null, null, null).Select(e => EventTranslator.ToEntity(e, md)));
            var lines = File.ReadAllLines(path).Select(l => l.Split(',')).ToList();
            File.Delete(path);

            // Splitting on every comma works only while no quoted value contains a comma. Every
            // row must split into as many fields as the header.
            Assert.All(lines, l => Assert.Equal(lines[0].Length, l.Length));
            // Zips header names with the first data row to build a column-to-value map. Text
            // values keep their quotes, so Device is "\"TRK01\"" while DeviceId is bare.
            var row = lines[0].Zip(lines[1], Tuple.Create).ToDictionary(t => t.Item1, t => t.Item2);
            Assert.Equal(("\"TRK01\"", "101", "Pit"), (row["Device"], row["DeviceId"], row["StartPositionGeofence"]));
        }

        [Fact]
        public void TheAsBuiltToolExportsPosesThatPelleTorReadsBack()
        {
            // Uses the ServerRoot singleton and points its session at this test's stub, which is
            // state shared with other tests.
            var serverRoot = ServerRoot.Instance;
            serverRoot.SessionToken = _token;
            // The box spans eastings 449900 to 450100, which contains the asserted range of 449990
            // to 450010 for the first point.
            Root.Instance.ActiveSite = new Site { Name = "Mine", BoundingBox = new BoundingBox(449900, 7420100, 450100, 7419900) };
            // GetOrNewEntity returns device 102, creating it if needed. It is then named LDR01 and
            // its unit is marked as selected.
            var loader = serverRoot.MasterData.Devices.GetOrNewEntity(102);
            loader.Name = "LDR01";
            loader.Unit.IsSelected = true;
            var vm = new AsBuiltToolViewModel(Root.Instance, serverRoot, null);
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                // Mirrors the tool's pipeline in order: load poses, turn them into filtered
                // points, write the points file, build the as-built TIN from the same points and
                // write it.
                var poses = Invoke(vm, "LoadPoses");
                var points = Invoke(vm, "CreateAndFilterPoints", poses);
                Invoke(vm, "WritePoints", Path.Combine(dir, "poses.pt3"), points);
                Invoke(vm, "WriteTin", Path.Combine(dir, "poses.tn3"), Invoke(vm, "CreateAsBuilt", points));
                // The project includes both written files by relative name, so all three files
                // must sit in the same folder.
                File.WriteAllText(Path.Combine(dir, "site.tp3"), "SELVATRO-STANDIN TP3\nname Site\ninclude poses.pt3\ninclude poses.tn3\n");

                using (var project = new Project())
                {
                    Assert.True(project.ReadTP3(Path.Combine(dir, "site.tp3"), out _));
                    // The stub's poses are expected to produce 10 points. The first is named "1"
                    // and lies near easting 450000.
                    Assert.Equal(10u, project.NumberOfPoints);
                    Assert.True(project.GetPoint(0, 0, out var x, out _, out _, out var name, out _, out _));
                    Assert.Equal("1", name);
                    Assert.InRange(x, 449990, 450010);
                    Assert.True(project.TryGetTin(0, out _, out var tin, out _));
                    // The TIN returned by TryGetTin is disposed once its counts are checked.
                    using (tin)
                        Assert.Equal((10, true), (tin.NumberOfPoints, tin.NumberOfTriangles > 0));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the folder is always removed.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void APoseWithoutImplementSizeIsCutAtThePose()
        {
            Root.Instance.ActiveSite = new Site { Name = "Mine" };
            var vm = new AsBuiltToolViewModel(Root.Instance, ServerRoot.Instance, null);
            // The pose has a body position but no implement size. The test expects exactly two
            // points from it.
            var pose = new Dto.MachinePose { Id = 1, DeviceId = 7, UtcTimestamp = DateTime.UtcNow, FixType = 4, Faults = 0,
                BodyPose = new Pose { East = 450000, North = 7420000, Elevation = 100 } };

            // Invoke returns object, so the result is cast to the non-generic IList to read its
            // Count.
            var points = (System.Collections.IList)Invoke(vm, "CreateAndFilterPoints", new List<Dto.MachinePose> { pose });

            Assert.Equal(2, points.Count);
        }

        /// <summary>
        /// Looks up a non-public instance method by name and by the runtime types of the arguments,
        /// then calls it. A null argument cannot be passed, because GetType is called on each one.
        /// </summary>
        private static object Invoke(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
    }

    // Test double for the shell's coordinate service: local easting/northing -> WGS84 by a fixed scale.
    internal class OffsetTransform : ICoordinateTransformService
    {
        public SpatialReferenceSystemInfo Wgs84 => null;
        public SpatialReferenceSystemInfo WorldMercator => null;
        public IReadOnlyCollection<SpatialReferenceSystemInfo> GetSpatialReferenceSystems() => new SpatialReferenceSystemInfo[0];
        public SpatialReferenceSystemInfo GetSpatialReferenceSystem(long srid) => null;
        public string GetName(SpatialReferenceSystemInfo srs) => "";
        public string GetUnitName(SpatialReferenceSystemInfo srs, int dimension) => "metre";
        public string GetUnitAbbreviation(SpatialReferenceSystemInfo srs, int dimension) => "m";
        public double GetUnitsPerMeter(SpatialReferenceSystemInfo srs, int dimension) => 1;

        /// <summary>
        /// Always succeeds and tags the result with the requested target. For example, X = 1010
        /// becomes 1.01.
        /// </summary>
        public bool TryConvert(SpatialLocation location, SpatialReferenceSystemInfo target, out SpatialLocation result)
        {
            result = new SpatialLocation(location.X / 1000, location.Y / 1000, target);
            return true;
        }
    }
}
