/*
 * Tests for the PAMS dashboard pieces: production rates, cycle time, and the brake, utilisation,
 * service meter and defect cells. Some run on the process-wide Root.Instance and
 * ServerRoot.Instance, others on fresh roots tied to a PamsServerStub. Each test instance starts
 * the server on a free port with a token valid for an hour, and installs
 * PamsTestSupport.DispatcherContext as the synchronization context. Dispose restores the previous
 * context and removes the local data folder. The server-backed tests start a poll controller, bind
 * a cell and pump until data arrives, then unbind and stop in that order.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Stubs.PamsServer;
using Sylar.Tests.PamsServer;
using Parameters = valtaZo.PAMS.DataAccess.Parameters;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Dashboard;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Xunit;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;
using Shift = valtaZo.Sylar.Infrastructure.Shift;
using TruckLoadCycle = valtaZo.Sylar.Modules.PAMS.Server.TruckLoadCycle;

namespace Sylar.Tests.PamsDashboards
{
    public class DashboardTests : IDisposable
    {
        private readonly PamsServerStub _server = new PamsServerStub();
        private readonly SessionToken _token;
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "pams-dash-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so Dispose can put it back, and later tests on this thread do not run under the
        /// dispatcher context.
        /// </summary>
        private readonly SynchronizationContext _previousContext = SynchronizationContext.Current;

        public DashboardTests()
        {
            SynchronizationContext.SetSynchronizationContext(new PamsTestSupport.DispatcherContext());
            int port = PamsTestSupport.FreePort();
            _server.Start(port);
            _token = new SessionToken("127.0.0.1") { Port = port, AccessToken = _server.CreateToken(TimeSpan.FromHours(1)) };
        }

        public void Dispose()
        {
            _server.Dispose();
            SynchronizationContext.SetSynchronizationContext(_previousContext);
            if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
        }

        [Fact]
        public void LoaderProductivityFollowsItsLoadCycles()
        {
            // Root.Instance and ServerRoot.Instance are shared across tests, so a site is set only
            // when none is active, and this test's devices and cycles use ids in the 917000 range.
            if (Root.Instance.ActiveSite == null) Root.Instance.ActiveSite = new Site { Name = "dashboards" };
            // The span starts two hours ago and runs three hours, so it covers the present.
            var start = DateTime.UtcNow.AddHours(-2);
            var factory = new ProductionDataFactory(ServerRoot.Instance, Root.Instance, new FixedTimeSpan(start, start.AddHours(3)));
            var loader = new Device { Id = 917001, Name = "EX1" };
            var truck = new Device { Id = 917002, Name = "HT1" };
            var rates = factory.GetProductionRatesOrAddNew(loader);

            // Three loads of 100 tonnes at minutes 10, 20 and 30 reach the shared server root
            // after the rates object was created, so the rates must update from them.
            ServerRoot.Instance.UpdateTruckLoadCycles(new[] { 10, 20, 30 }.Select(m => new TruckLoadCycle
                { Id = 917000 + m, Device = truck, Loader = loader, UtcLoad = start.AddMinutes(m), Tonnage = 100, IsEnabled = true }).ToList());

            double RateAt(int minutes) => rates.ProdRates.Single(r => r.UtcTime == start.AddMinutes(minutes)).ProdRate;
            // 300 at minute 60 covers all three loads; 200 at minute 30 matches only the loads at
            // minutes 10 and 20.
            Assert.Equal(300, RateAt(60));
            Assert.Equal(200, RateAt(30));
        }

        [Fact]
        public void CycleTimeIsTheMeanOfCompleteCycles()
        {
            var t = new DateTime(2024, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            var cycles = new[]
            {
                new TruckLoadCycle { UtcStart = t, UtcEnd = t.AddMinutes(10) },
                new TruckLoadCycle { UtcStart = t, UtcEnd = t.AddMinutes(20) },
                new TruckLoadCycle { UtcStart = t },
            };
            // The third cycle has no end and is left out: the mean of 10 and 20 minutes is 15.
            Assert.Equal(TimeSpan.FromMinutes(15), CircuitInfo.CalculateCycleTime(cycles));
        }

        [Fact]
        public void BrakeCellIsOverThresholdWhenAnyBrakeIs()
        {
            // With a threshold of 300, a rear-right reading of 250 stays under it; a front-left
            // reading of 320 then puts the cell over, since one brake above is enough.
            ServerRoot.Instance.SiteSettings = new PamsServerSiteSettings { BrakeTempThreshold = 300 };
            var truck = new Device { Id = 917003, Name = "HT2" };
            var cell = new BrakeTemperatureCellViewModel(truck, ServerRoot.Instance, Root.Instance);
            // Bound before the values change, so the cell sees the live parameter updates.
            cell.BindDevice();

            ServerRoot.Instance.GetLiveParameterOrAddNew(truck, Parameters.RearRightBrakeTemperature).Value = 250f;
            Assert.False(cell.IsOverThreshold);
            ServerRoot.Instance.GetLiveParameterOrAddNew(truck, Parameters.FrontLeftBrakeTemperature).Value = 320f;
            Assert.True(cell.IsOverThreshold);
            cell.UnbindDevice();
        }

        [Fact]
        public void UtilisationCellSumsTheWorkingAndIdleHistoryOfTheServer()
        {
            // Fresh roots instead of the shared instances; LocalDataPath puts the protocol buffers
            // cache in this test's folder, which Dispose deletes.
            var root = new Root { LocalDataPath = _dataPath, ActiveSite = new Site { Name = "dashboards" } };
            var serverRoot = new ServerRoot { SessionToken = _token };
            var day = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);
            var span = new FixedTimeSpan(day, day.AddDays(1));
            var poller = new TimedStatusHistoryPollController(new EventAggregator(), new PamsTestSupport.Statuses(), span, new ProtocolBuffersCache(root),
                new DispatcherSchedulerService(), new EventBasedAsynchronousDataService(), root, serverRoot);
            var cell = new UtilisationCellViewModel(serverRoot.MasterData.Devices.GetOrNewEntity(101), serverRoot, root, span);

            poller.Start();
            cell.BindDevice();
            // Pumps until the server's history reaches the cell, then unbinds and stops the
            // poller.
            PamsTestSupport.Pump(() => cell.Utilisation > 0);
            cell.UnbindDevice();
            poller.Stop();

            // 3 hours working and 2 idle give 3 / 5 = 60 percent.
            Assert.Equal((TimeSpan.FromHours(3), TimeSpan.FromHours(2), 60.0), (cell.WorkingTime, cell.IdleTime, cell.Utilisation));
        }

        [Fact]
        public void SmuCellReadsTheServiceMeterHistoryOfTheServerInReplay()
        {
            var day = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);
            // Past mode with a replay time 6 × 60 + 150 minutes into the day, that is 08:30, so
            // the cell reads the meter history at that time.
            var root = new Root { LocalDataPath = _dataPath, ActiveSite = new Site { Name = "dashboards" }, TimeMode = TimeMode.Past, UtcReplayTime = day.AddMinutes(6 * 60 + 150) };
            var serverRoot = new ServerRoot { SessionToken = _token };
            var span = new FixedTimeSpan(day, day.AddDays(1));
            var poller = new ServiceMeterHistoryPollController(new EventAggregator(), new PamsTestSupport.Statuses(), span, new ProtocolBuffersCache(root),
                new DispatcherSchedulerService(), new EventBasedAsynchronousDataService(), root, serverRoot);
            var cell = new SMUCellViewModel(serverRoot.MasterData.Devices.GetOrNewEntity(101), serverRoot, root, new Clock());
            cell.SetRowModel(new valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards.DashboardEntityViewModel());

            poller.Start();
            cell.BindDevice();
            PamsTestSupport.Pump(() => cell.SMUHours > 0);
            cell.UnbindDevice();
            poller.Stop();

            // 1002 hours is the meter value the server's history gives for device 101 at the
            // replay time.
            Assert.Equal(1002.0, cell.SMUHours);
        }

        [Fact]
        public void DefectTickerAndCountCellShowTheServersActiveDefectReports()
        {
            var serverRoot = new ServerRoot { SessionToken = _token };
            // The server's master data is translated into entities with UTC as the time zone and
            // loaded, so device 101 and its defect reports resolve.
            serverRoot.UpdateMasterData(MasterDataTranslator.ToEntity(new DataService().GetMasterData(_token, ListFilter.Any, null), serverRoot.MasterData, TimeZoneInfo.Utc));
            var ticker = new DefectTickerViewModel(serverRoot);
            var cell = new DefectCountCellViewModel(serverRoot.MasterData.Devices.GetOrNewEntity(101), serverRoot, new Root());
            ticker.ViewLoaded();
            cell.BindDevice();

            new LiveDefectReportsPollController(null, new EventAggregator(), new PamsTestSupport.Statuses(), serverRoot).Start();
            // The reference counter is held while pumping and released afterwards, around the live
            // defect poll.
            serverRoot.LiveDefectReportsReferenceCounter.Increment(this);
            PamsTestSupport.Pump(() => cell.LDefects == 2);
            serverRoot.LiveDefectReportsReferenceCounter.Decrement(this);
            ticker.ViewUnloaded();
            cell.UnbindDevice();

            // Ids are sorted first, since the ticker's order is not what is checked; the cell
            // counts both active reports as L defects and none as U or H.
            Assert.Equal(new long[] { 2, 3 }, ticker.Tickers.Single().ActiveEntities.Select(e => e.Id).OrderBy(id => id));
            Assert.Equal((0, 0, 2), (cell.UDefects, cell.HDefects, cell.LDefects));
        }

        /// <summary>
        /// Gives the cell the real UTC time.
        /// </summary>
        private sealed class Clock : ITimeService { public DateTime UtcNow => DateTime.UtcNow; }

        private sealed class FixedTimeSpan : ITimeSpanService
        {
            private readonly DateTime _start, _end;
            public FixedTimeSpan(DateTime start, DateTime end) { _start = start; _end = end; }
            /// <summary>
            /// The start is inclusive and the end exclusive.
            /// </summary>
            public bool IsInTimeSpan(DateTime utcTime) => utcTime >= _start && utcTime < _end;
            /// <summary>
            /// SetSelectedDateAndShift does nothing and Changed drops every handler, so the span
            /// stays fixed and never notifies anyone.
            /// </summary>
            public void SetSelectedDateAndShift(DateTime utcTime) { }
            public DateTime GetCurrentUtcDate() => _start.Date;
            public Shift TryGetCurrentShift() => null;
            public DateTime GetUtcStartTime() => _start;
            public DateTime GetUtcEndTime() => _end;
            public DateTime? TryGetUtcStartTime() => _start;
            public bool TryGetUtcStartTime(out DateTime utcStartTime) { utcStartTime = _start; return true; }
            public DateTime? TryGetUtcEndTime() => _end;
            public bool TryGetUtcEndTime(out DateTime utcEndTime) { utcEndTime = _end; return true; }
            public TimeSpanMode Mode => default(TimeSpanMode);
            public Shift[] Shifts { get; set; }
            public Shift SelectedShift { get; set; }
            public TimeSpan TimeSpan { get; set; }
            public DateTime SelectedUtcDate { get; set; }
            public bool HasTimeSpan => true;
            public event EventHandler<TimeSpanChangedArgs> Changed { add { } remove { } }
        }
    }
}
