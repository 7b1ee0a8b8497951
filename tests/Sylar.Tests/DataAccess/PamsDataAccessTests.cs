/*
 * Tests for the PAMS data access layer, run against a PamsServerStub that each test instance
 * starts on a free local port, with a session token valid for an hour. They cover login,
 * committing and reading master data, paged history reads, event acknowledgement, server errors,
 * pushed positions and the service meter. They also cover the pose geometry helpers, which need no
 * server. xUnit builds a new instance for each test, so every test gets its own server and token,
 * and Dispose stops the server.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Stubs.PamsServer;
using Sylar.Tests.PamsServer;
using valtaZo.PAMS.DataAccess;
using Xunit;

namespace Sylar.Tests.PamsData
{
    public class PamsDataAccessTests : IDisposable
    {
        private readonly PamsServerStub _server = new PamsServerStub();
        private readonly int _port;
        private readonly SessionToken _token;

        public PamsDataAccessTests()
        {
            _port = PamsTestSupport.FreePort();
            _server.Start(_port);
            _token = new SessionToken("127.0.0.1") { Port = _port, AccessToken = _server.CreateToken(TimeSpan.FromHours(1)) };
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task LoginReadsTheServerAndDatabaseVersions()
        {
            // This service reports completion through LoginCompleted; the TaskCompletionSource
            // turns that event into something the test can await.
            var service = new EventBasedAsynchronousDataService();
            var done = new TaskCompletionSource<LoginCompletedEventArgs>();
            service.LoginCompleted += (s, e) => done.TrySetResult(e);

            service.LoginAsync(_token, null);
            var result = await done.Task;

            Assert.Null(result.Error);
            // A successful login fills in the token's server version and feature flags.
            Assert.NotNull(_token.ServerVersion);
            Assert.True(_token.PreStartResultHistoryIsSuported);
            Assert.True(_token.IsAccessTokenValid);
        }

        [Fact]
        public void MasterDataSyncReturnsWhatWasCommitted()
        {
            var service = new DataService();
            var material = new Material { Name = "Low grade", Code = "LG", IsEnabled = true };
            var rule = new GearSelectionRule { Name = "Gears", Ordinal = 1, Loaded = true, AllowedTransmissionGears = TransmissionGears.N | TransmissionGears.R1, MinumumAlertTime = TimeSpan.FromSeconds(30) };

            // Commit assigns ids to the new entities, so material.Id and rule.Id can only be used
            // to look them up after this call.
            service.CommitEntities(_token, new ListEntityBase[] { material, rule });
            var master = service.GetMasterData(_token, ListFilter.Any, null);

            Assert.NotEqual(0, material.Id);
            Assert.Equal("Low grade", master.Materials.Single(m => m.Id == material.Id).Name);
            var read = master.GearSelectionRules.Single(r => r.Id == rule.Id);
            // Empty was never set, so reading it back as false shows the Loaded flag did not spill
            // into it.
            Assert.Equal((true, false, TransmissionGears.N | TransmissionGears.R1, TimeSpan.FromSeconds(30)), (read.Loaded, read.Empty, read.AllowedTransmissionGears, read.MinumumAlertTime));
        }

        [Fact]
        public void HistoryReadPagesAcrossBatches()
        {
            // PositionBatchSize is not public, so reflection sets it; with six positions for
            // device 101 on the server, a batch size of 4 makes the read span more than one batch,
            // and ids 1..6 must come back once each and in order.
            typeof(SessionToken).GetProperty("PositionBatchSize", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_token, 4);

            var positions = new DataService().GetPositions(_token, 101, null, null, null).ToList();

            Assert.Equal(Enumerable.Range(1, 6).Select(i => (long)i), positions.Select(p => p.Id));
        }

        [Fact]
        public void PreStartResultsReadFromAnIdStartWithThatId()
        {
            // Reading from id 2 includes id 2 itself; the result is ids 2 and 3.
            var results = new DataService().GetPreStartResults(_token, 101, 2, 2).ToList();

            Assert.Equal(new long[] { 2, 3 }, results.Select(r => r.Id));
        }

        [Fact]
        public void EventIsAcknowledgedThroughSyncUpdates()
        {
            var service = new DataService();
            // Takes any unacknowledged event from the server's active list; the flag is then set
            // locally and sent back through CommitEntities.
            var pending = service.GetActiveEvents(_token).First(e => !e.IsAcknowledged);

            pending.IsAcknowledged = true;
            service.CommitEntities(_token, new ModifiableDataEntityBase[] { pending });

            Assert.True(service.GetActiveEvents(_token).Single(e => e.Id == pending.Id).IsAcknowledged);
        }

        [Fact]
        public void ServerErrorIsRaisedAsDataAccessException()
        {
            // Id 77 is not one the server holds, so the commit fails and the server's error
            // surfaces as a DataAccessException.
            var unknown = new PamsEvent { Id = 77, IsAcknowledged = true };

            Assert.Throws<DataAccessException>(() => new DataService().CommitEntities(_token, new ModifiableDataEntityBase[] { unknown }));
        }

        [Fact]
        public async Task PushedPositionReachesItsEvent()
        {
            using (var push = new PushDataService("127.0.0.1", _port, null))
            {
                var received = new TaskCompletionSource<GnssPosition>();
                push.PositionUpdateReceived += (s, e) => received.TrySetResult(e.Entity);
                push.SubscribePositions(false, TimeSpan.Zero);

                await push.Start();
                // The server assigns the pushed position's id, and the received entity must carry
                // it.
                long id = _server.PushPosition(101, -23.5, 119.5);

                // Waits at most 20 seconds so a lost push fails the test instead of hanging it;
                // Assert.Same checks that the receive task finished first.
                Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(TimeSpan.FromSeconds(20))));
                var position = await received.Task;
                Assert.Equal((id, 101, -23.5, 119.5), (position.Id, position.DeviceId, position.Latitude.Value, position.Longitude.Value));
                Assert.True(push.IsConnected);
            }
        }

        [Fact]
        public void ServiceMeterSetIsSeenByTheMachine()
        {
            // SetValue reaches the server by address and port alone, with no session token.
            ServiceMeterService.SetValue(IPAddress.Loopback, _port, 1234.5);

            Assert.Equal(1234.5, _server.ServiceMeterHours);
        }

        [Fact]
        public void CuttingEdgeLiesAcrossTheHeading()
        {
            var facingEast = new Pose { North = 100, East = 200, Elevation = 10, Yaw = 90 };

            // Facing east (yaw 90) with a width of 4, the edge ends lie 2 either side of the pose
            // across the heading: left at North 102, right at North 98, with East and elevation
            // unchanged.
            MachinePose.CalcCuttingEdge(facingEast, 4f, out double leftEast, out double leftNorth, out double leftElevation,
                out double rightEast, out double rightNorth, out double rightElevation);

            // Rounding to six places lets coordinates that are off only by floating-point error
            // still match.
            Assert.Equal((200, 102, 10), (Math.Round(leftEast, 6), Math.Round(leftNorth, 6), leftElevation));
            Assert.Equal((200, 98, 10), (Math.Round(rightEast, 6), Math.Round(rightNorth, 6), rightElevation));
            // Going from East 190 (first argument) to East 200 (second) while facing east counts
            // as moving forward.
            Assert.True(MachinePose.IsMovingForward(new Pose { North = 100, East = 190, Yaw = 90 }, facingEast));
        }

        [Fact]
        public void ANewMaterialMismatchRuleIsNotInverted()
        {
            var rule = new MaterialMismatchRule();

            Assert.False(rule.InvertMaterial || rule.InvertGeofence);
        }
    }
}
