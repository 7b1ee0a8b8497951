/*
 * Runs the server module's translators, caches, pollers and permission checks against an
 * in-process HTTP server that each test starts on a free loopback port. xUnit builds a new
 * instance for each fact, so each test gets its own server, temporary data folder and
 * dispatcher-backed synchronization context, and Dispose tears them down. Data tests call
 * DataService directly and translate the DTOs into ServerRoot's master data. Poller tests start
 * controllers, raise ServerRoot's reference counters and pump the dispatcher until the expected
 * data arrives or the wait times out. The remaining tests cover SessionToken login, the credential
 * store, permissions, shifts and loader cycles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Events;
using Stubs.PamsServer;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Xunit;
using DelayCodeMapRule = valtaZo.Sylar.Modules.PAMS.Server.DelayCodeMapRule;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;
using MachinePose = valtaZo.Sylar.Modules.PAMS.Server.MachinePose;
using MasterData = valtaZo.Sylar.Modules.PAMS.Server.MasterData;
using Shift = valtaZo.Sylar.Infrastructure.Shift;

namespace Sylar.Tests.PamsServer
{
    /// <summary>
    /// The module's controllers against the PAMS stand-in. Completions and timers run on this thread's dispatcher, which Pump turns.
    /// </summary>
    public class PamsServerTests : IDisposable
    {
        /// <summary>
        /// The server that every DataService call in this class talks to; CreateToken issues access
        /// tokens with a given lifetime, which Token() and the expired-token test use.
        /// </summary>
        private readonly PamsServerStub _server = new PamsServerStub();
        private readonly int _port;
        /// <summary>
        /// A unique folder under the temp path for each test instance, so caches from different
        /// tests do not share files; Root gets it as LocalDataPath, and Dispose deletes it with
        /// everything under it.
        /// </summary>
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "pams017-" + Guid.NewGuid().ToString("N"));
        private readonly Root _root;
        private readonly ServerRoot _serverRoot = new ServerRoot();
        private readonly EventAggregator _events;
        /// <summary>
        /// Captured at field initialization, before the constructor swaps the context, so Dispose
        /// can put back whatever the test runner had installed.
        /// </summary>
        private readonly SynchronizationContext _previousContext = SynchronizationContext.Current;

        public PamsServerTests()
        {
            // Installed first, so work that the pollers post through
            // SynchronizationContext.Current lands on this thread's dispatcher; Pump only turns
            // this dispatcher, so anything posted elsewhere would not be seen by it.
            SynchronizationContext.SetSynchronizationContext(new PamsTestSupport.DispatcherContext());
            _events = new EventAggregator();
            // The port is probed, released and then bound by the server straight away; every
            // SessionToken built in this class carries the same number.
            _port = PamsTestSupport.FreePort();
            _server.Start(_port);
            _root = new Root { LocalDataPath = _dataPath, ActiveSite = new Site { Name = "pams017" } };
        }

        public void Dispose()
        {
            _server.Dispose();
            SynchronizationContext.SetSynchronizationContext(_previousContext);
            // Guarded because the folder exists only if a cache wrote into it.
            if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
        }

        [Fact]
        public void MasterDataFromTheServerFillsServerRootAndComesBackFromTheCache()
        {
            // dto.Modified is read with .Value below, so the server is expected to stamp this
            // reply.
            var dto = new DataService().GetMasterData(Token(), ListFilter.ModifiedOnly, null);
            // What MasterDataPollController.AddEntities does (the poller itself hooks WPF's Application.Exit, so it can't load under Mono).
            _serverRoot.UpdateMasterData(MasterDataTranslator.ToEntity(dto, _serverRoot.MasterData, TimeZoneInfo.Utc));
            var cache = new ProtocolBuffersCache(_root);
            // The cache is saved with a source name and the server's modified time, and TryLoad
            // must return both unchanged along with the entities.
            cache.Save(_serverRoot.MasterData, "server@1", dto.Modified.Value);
            var cached = new MasterData();

            Assert.True(cache.TryLoad(cached, out var source, out var modified));
            Assert.Equal(("server@1", dto.Modified.Value), (source, modified));
            // The same checks run on the live ServerRoot copy and on the copy rebuilt from the
            // cache, so a field lost in either the translation or the cache round trip fails here;
            // the Parent names show that parent links are restored.
            foreach (var masterData in new[] { _serverRoot.MasterData, cached })
            {
                Assert.Equal(new[] { "LDR01", "LP01", "TRK01" }, masterData.Devices.Select(d => d.Name).OrderBy(n => n));
                Assert.Equal("Ore", masterData.Materials.Single(m => m.Name == "High grade").Parent.Name);
                Assert.Equal("Pit", masterData.Geofences.Single(g => g.Name == "Dump").Parent.Name);
            }
        }

        [Fact]
        public void ANewDelayCodeMapRuleIsReadBackByTheNextMasterDataPoll()
        {
            var token = Token();
            // ListFilter.Any fetches everything, and the result is merged into ServerRoot's master
            // data; Single() on DelayCodes below expects the server to hold exactly one delay
            // code.
            var masterData = MasterDataTranslator.ToEntity(new DataService().GetMasterData(token, ListFilter.Any, null), _serverRoot.MasterData, TimeZoneInfo.Utc);
            // A new rule as the delay-code map editor commits it: ToDTO sets no rule flags.
            var rule = DelayCodeMapRuleTranslator.ToDTO(new DelayCodeMapRule { Name = "Crib map", DelayCode = masterData.DelayCodes.Single() });
            // The assert below finds the rule by rule.Id, so the commit is expected to fill in
            // that Id.
            new DataService().CommitEntities(token, new[] { rule });

            // Passing the earlier masterData as the target merges the second poll into it, as a
            // repeated poll would; the rule's DelayCode must resolve to the delay code entity with
            // its name.
            var next = MasterDataTranslator.ToEntity(new DataService().GetMasterData(token, ListFilter.Any, null), masterData, TimeZoneInfo.Utc);
            Assert.Equal("Crib", next.DelayCodeMapRules.Single(r => r.Id == rule.Id).DelayCode.Name);
        }

        [Fact]
        public void DefectReportHistoryNamesItsActionsFromTheMasterData()
        {
            var token = Token();
            var masterData = MasterDataTranslator.ToEntity(new DataService().GetMasterData(token, ListFilter.Any, null), _serverRoot.MasterData, TimeZoneInfo.Utc);
            // Every filter is null; First() needs the server to return at least one report.
            var report = new DataService().GetDefectReports(token, null, null, null, (DateTime?)null).First();

            // The action's name is expected to come from looking it up in masterData during
            // translation.
            Assert.Equal("Replace tyre", DefectReportTranslator.ToEntity(report, masterData).Actions.Single().Name);
        }

        [Fact]
        public void LiveEventsAndParametersArePolledIntoServerRoot()
        {
            _serverRoot.SessionToken = Token();
            var statuses = new PamsTestSupport.Statuses();
            // Created before polling starts and held by reference, so the pump condition can watch
            // its Value change; GetOrNewEntity adds device 101 if the master data lacks it.
            var tonnage = _serverRoot.GetLiveParameterOrAddNew(_serverRoot.MasterData.Devices.GetOrNewEntity(101), 0x1D000002);

            new LiveEventsPollController(null, _events, statuses, _serverRoot).Start();
            new LiveParametersPollController(null, _events, statuses, _serverRoot).Start();
            // Both counters are raised with this test as owner after Start and dropped once the
            // data has arrived.
            _serverRoot.LiveEventsReferenceCounter.Increment(this);
            _serverRoot.LiveParametersReferenceCounter.Increment(this);
            // Runs the dispatcher until two live events and a tonnage value are present, or until
            // Pump's deadline passes; the asserts then show which of the two ended the wait.
            PamsTestSupport.Pump(() => _serverRoot.LiveEvents.Count == 2 && tonnage.Value != null);
            _serverRoot.LiveEventsReferenceCounter.Decrement(this);
            _serverRoot.LiveParametersReferenceCounter.Decrement(this);

            Assert.Equal(new long[] { 4, 5 }, _serverRoot.LiveEvents.Select(e => e.Id).OrderBy(id => id));
            Assert.Equal(182.5, Convert.ToDouble(tonnage.Value));
        }

        [Fact]
        public void EventHistoryIsReadPageByPage()
        {
            var token = Token();
            // EventBatchSize is non-public, so reflection sets it to 2; five events then take at
            // least three requests (2, 2, 1), which is the paging this test exercises.
            typeof(SessionToken).GetProperty("EventBatchSize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(token, 2);
            _serverRoot.SessionToken = token;
            // FixedSpan pins the selected span to one UTC day, and the cache is built on _root, so
            // it uses this test's folder.
            var poller = new EventsPollController(_events, new PamsTestSupport.Statuses(), new FixedSpan(new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc)),
                new ProtocolBuffersCache(_root), new DispatcherSchedulerService(), new EventBasedAsynchronousDataService(), _root, _serverRoot);

            poller.Start();
            _serverRoot.EventsReferenceCounter.Increment(this);
            // The condition is >= 5 rather than == 5, so a sixth event still ends the wait and
            // then fails the exact list below.
            PamsTestSupport.Pump(() => _serverRoot.Events.Count >= 5);
            poller.Stop();

            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, _serverRoot.Events.Select(e => e.Id).OrderBy(id => id));
        }

        [Fact]
        public void CacheReadsBackTheSavedPoses()
        {
            var cache = new ProtocolBuffersCache(_root);
            var masterData = new MasterData();
            // The device is put into masterData before loading, because Assert.Same below expects
            // TryLoad to resolve each pose's device to this very instance.
            var dozer = new Device { Id = 104, Name = "DZ01" };
            masterData.Devices.Add(dozer);
            var t = new DateTime(2024, 5, 1, 6, 0, 0, DateTimeKind.Utc);
            var poses = new[]
            {
                new MachinePose { Id = 1, Device = dozer, UtcTimestamp = t, BodyPose = new Pose { North = 7000.5, East = 300.25, Yaw = 90 }, ImplementSize = 3.5f, FixType = 4 },
                new MachinePose { Id = 2, Device = dozer, UtcTimestamp = t.AddSeconds(1), Faults = 2 },
            };

            // The third argument is what TryLoad hands back as queryStart.
            cache.Save(poses, "server@1", t);
            var read = new List<MachinePose>();
            Assert.True(cache.TryLoad(read, masterData, out var source, out var queryStart));

            Assert.Equal(("server@1", t), (source, queryStart));
            Assert.Equal(new long[] { 1, 2 }, read.Select(p => p.Id));
            Assert.Same(dozer, read[0].Device);
            Assert.Equal((7000.5, 300.25, 3.5f, (byte)4), (read[0].BodyPose.Value.North, read[0].BodyPose.Value.East, read[0].ImplementSize, read[0].FixType));
            Assert.Equal((false, (byte)2), (read[1].BodyPose.HasValue, read[1].Faults));
        }

        [Fact]
        public void TokenFromTheLoginPageSignsInAfterTheSettingsStoreKeptIt()
        {
            // AllowAutoRedirect is off, so the redirect response itself is returned and its
            // Location header, which carries the token in the query, can be read; port 1 is never
            // contacted.
            var request = (HttpWebRequest)WebRequest.Create($"http://127.0.0.1:{_port}/login?redirectUri=http://127.0.0.1:1/");
            request.AllowAutoRedirect = false;
            string location;
            using (var response = (HttpWebResponse)request.GetResponse())
                location = response.Headers[HttpResponseHeader.Location];
            var token = new SessionToken("127.0.0.1") { Port = _port };
            var store = new CredentialStore();
            var credentials = store.GetOrNewCredentials(token.BaseUri);
            // Splitting on '?' and '&' yields the query parameters; Substring(6) drops the six
            // characters of "token=", and Single fails unless the token parameter appears exactly
            // once.
            credentials.AcessToken = location.Split('?', '&').Single(p => p.StartsWith("token=")).Substring(6);
            credentials.Permissions = new Dictionary<AccessCode, AccessLevel> { { AccessCode.Assets, AccessLevel.Edit }, { AccessCode.ServerOperatorsEdit, AccessLevel.View } };

            // The user settings keep the store as XML (AuthenticationController holds a WPF LoginDialog field, so it can't load under Mono).
            var serializer = new XmlSerializer(typeof(CredentialStore));
            var xml = new StringWriter();
            serializer.Serialize(xml, store);
            // The whole store is serialized and deserialized, then the entry for the same base URI
            // is fetched again, so the token and permissions must survive the XML round trip.
            var kept = ((CredentialStore)serializer.Deserialize(new StringReader(xml.ToString()))).GetOrNewCredentials(token.BaseUri);
            token.AccessToken = kept.AcessToken;
            new DataService().Login(token);

            Assert.Equal(credentials.AcessToken, kept.AcessToken);
            // Operators is not among the codes set above, yet View is expected for it after the
            // round trip.
            Assert.Equal(AccessLevel.View, kept.Permissions[AccessCode.Operators]);
            Assert.NotNull(token.ServerVersion);
            // Login is expected to fill in ServerVersion and to leave the token marked valid.
            Assert.True(token.IsAccessTokenValid);
        }

        [Fact]
        public void AnExpiredTokenIsRefusedWithA401()
        {
            // A lifetime of minus one hour makes the server issue a token that has already
            // expired.
            var token = new SessionToken("127.0.0.1") { Port = _port, AccessToken = _server.CreateToken(TimeSpan.FromHours(-1)) };

            // AuthenticationController asks the user to sign in again when the login fails with a 401 (it holds a WPF dialog field, so it can't load under Mono).
            Assert.Contains("401", Assert.Throws<WebException>(() => new DataService().Login(token)).Message);
        }

        [Fact]
        public void PermissionNeedsTheLevelAndNoDeny()
        {
            var permissions = new Dictionary<AccessCode, AccessLevel>
            {
                { AccessCode.Operators, AccessLevel.View },
                { AccessCode.Assets, AccessLevel.Edit },
                { AccessCode.Materials, AccessLevel.Deny },
            };

            Assert.True(Permissions.HasAccessPermission(permissions, AccessCode.Operators, Permissions.ViewAccessLevel));
            Assert.False(Permissions.HasAccessPermission(permissions, AccessCode.Operators, AccessLevel.Edit));
            // ServerDevicesEdit is absent from the dictionary, yet Edit is expected here, unlike
            // the absent Geofences below; the only Edit entry is Assets.
            Assert.True(Permissions.HasAccessPermission(permissions, AccessCode.ServerDevicesEdit, AccessLevel.Edit));
            // Deny on Materials refuses even the view level.
            Assert.False(Permissions.HasAccessPermission(permissions, AccessCode.Materials, Permissions.ViewAccessLevel));
            Assert.False(Permissions.HasAccessPermission(permissions, AccessCode.Geofences, Permissions.ViewAccessLevel));
            Assert.True(Permissions.HasAccessPermission(permissions, Permissions.MasterDataAccessCodes, Permissions.ViewAccessLevel));
            // A null dictionary gives false and does not throw.
            Assert.False(Permissions.HasAccessPermission(null, AccessCode.Assets, Permissions.ViewAccessLevel));
        }

        [Fact]
        public void AShiftReadFromItsUtcTimesWestOfUtcStartsWithinTheDay()
        {
            var dto = valtaZo.PAMS.DataAccess.Sync.Decode.Shift(System.Xml.Linq.XElement.Parse(
                "<shift id='2' name='Night' starttime='7200000' endtime='36000000' modified='2024-05-01T00:00:00Z'/>"), new valtaZo.PAMS.DataAccess.Shift());
            var west = TimeZoneInfo.CreateCustomTimeZone("UTC-5", TimeSpan.FromHours(-5), "UTC-5", "UTC-5");

            // Start 7 200 000 ms is 02:00 UTC, which is 21:00 the evening before at UTC-5, so the
            // time of day must wrap to 21 h and not become -3 h; 36 000 000 - 7 200 000 = 28 800
            // 000 ms gives the 8 h duration.
            var shift = ShiftTranslator.ToEntity(dto, west);

            Assert.Equal((TimeSpan.FromHours(21), TimeSpan.FromHours(8)), (shift.StartTimeOfDay, shift.Duration));
        }

        [Fact]
        public void ALoaderCycleThatAllowsZeroTonsIsValid()
        {
            // Per the test name, the flag is what makes the zero-ton cycle valid; the second check
            // shows that a normal tonnage also stays valid with the flag set, and an empty Error
            // means no validation message.
            var cycle = new valtaZo.Sylar.Modules.PAMS.Server.LoaderLoadCycle { Truck = new Device { Id = 101 }, Material = new valtaZo.Sylar.Modules.PAMS.Server.Material { Id = 1 }, Tonnage = 0, Flags = LoaderLoadCycleFlags.ZeroTonsAllowed };
            Assert.Equal(string.Empty, cycle.Error);

            cycle.Tonnage = 45;
            Assert.Equal(string.Empty, cycle.Error);
        }

        /// <summary>
        /// A fresh access token, valid for one hour, from this test's server and aimed at its port.
        /// </summary>
        private SessionToken Token() => new SessionToken("127.0.0.1") { Port = _port, AccessToken = _server.CreateToken(TimeSpan.FromHours(1)) };

        /// <summary>The day from the given UTC midnight.</summary>
        private sealed class FixedSpan : ITimeSpanService
        {
            private readonly DateTime _start;
            public FixedSpan(DateTime start) { _start = start; }
            /// <summary>
            /// The span is half-open: the start is included and start plus one day is excluded, so
            /// an event exactly at the next midnight falls outside.
            /// </summary>
            public bool IsInTimeSpan(DateTime utcTime) => utcTime >= _start && utcTime < _start.AddDays(1);
            public void SetSelectedDateAndShift(DateTime utcTime) { }
            public DateTime GetCurrentUtcDate() => _start;
            public Shift TryGetCurrentShift() => null;
            public DateTime GetUtcStartTime() => _start;
            public DateTime GetUtcEndTime() => _start.AddDays(1);
            public DateTime? TryGetUtcStartTime() => _start;
            public bool TryGetUtcStartTime(out DateTime utcStartTime) { utcStartTime = _start; return true; }
            public DateTime? TryGetUtcEndTime() => _start.AddDays(1);
            public bool TryGetUtcEndTime(out DateTime utcEndTime) { utcEndTime = _start.AddDays(1); return true; }
            public TimeSpanMode Mode => default(TimeSpanMode);
            public Shift[] Shifts { get; set; }
            public Shift SelectedShift { get; set; }
            public TimeSpan TimeSpan { get; set; }
            public DateTime SelectedUtcDate { get; set; }
            public bool HasTimeSpan => true;
            /// <summary>
            /// Subscriptions are discarded because this span never changes.
            /// </summary>
            public event EventHandler<TimeSpanChangedArgs> Changed { add { } remove { } }
        }
    }
}
