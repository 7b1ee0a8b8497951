/*
 * Tests lighting-plant polling and fault handling, the circuits navigator, and truck load cycles
 * committed to, read from and exported from a PamsServerStub on a free local port. The constructor
 * starts the stub, swaps the thread's SynchronizationContext for InlineContext, and writes the
 * plant's port and interval settings. Dispose restores the earlier context. WaitFor polls a
 * condition for up to 15 seconds. ServerRoot.Instance, Root.Instance and the plant settings are
 * shared static state, so tests that touch them clean up or guard their changes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Stubs.PamsServer;
using Sylar.Tests.PamsServer;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.LightingPlant;
using valtaZo.Sylar.Modules.PAMS.LoadManager.Views;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Xunit;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;
using LightingPlantSettings = valtaZo.Sylar.Modules.PAMS.LightingPlant.Properties.Settings;
using MasterData = valtaZo.Sylar.Modules.PAMS.Server.MasterData;
using TruckLoadCycle = valtaZo.Sylar.Modules.PAMS.Server.TruckLoadCycle;

namespace Sylar.Tests.PamsModules2
{
    public class PamsModules2Tests : IDisposable
    {
        private readonly PamsServerStub _server = new PamsServerStub();
        private readonly int _port;
        /// <summary>
        /// Captured before the constructor replaces it, so Dispose can restore it.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public PamsModules2Tests()
        {
            _port = PamsTestSupport.FreePort();
            _server.Start(_port);
            // The aggregator posts "UI thread" handlers to the context it finds: run them at once, on the calling thread.
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            // Points the plant's plug-in port at the stand-in (an application setting, as in the program's config file).
            LightingPlantSettings.Default["Port"] = _port;
            // Short intervals keep the polls quick. The settings object is static, so these values
            // persist until the next test's constructor sets them again.
            LightingPlantSettings.Default["PollTimeInterval"] = TimeSpan.FromMilliseconds(200);
            LightingPlantSettings.Default["BurstTimeInterval"] = TimeSpan.FromMilliseconds(100);
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            _server.Dispose();
        }

        /// <summary>
        /// Checks every 20 ms for up to 15 seconds, then asserts once more so that a timeout fails
        /// the test instead of passing silently.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(15))
                Thread.Sleep(20);
            Assert.True(condition());
        }

        /// <summary>
        /// Issues a new one-hour token on each call.
        /// </summary>
        private SessionToken Token() => new SessionToken("127.0.0.1") { Port = _port, AccessToken = _server.CreateToken(TimeSpan.FromHours(1)) };

        private static PamsLightingPlant NewPlant(IEventAggregator events) =>
            new PamsLightingPlant(new Device { Id = 103, Name = "LP01", IPAddress = "127.0.0.1" }, new PamsLightingPlantCommunicationService(events), events);

        [Fact]
        public void ALightingPlantSwitchedOnIsPolledUntilItRuns()
        {
            var events = new EventAggregator();
            using (var plant = NewPlant(events))
            {
                plant.DesiredEngineState = EngineState.On;

                // Waits until a polled status reports the engine as On. The stub's own engine
                // state is then expected to read "on".
                WaitFor(() => plant.StatusRecord?.EngineState == EngineState.On);
                Assert.Equal("on", _server.LightingPlantEngine);
                Assert.Null(plant.CommunicationError);
            }
        }

        [Fact]
        public void AFaultReportedByThePlantStopsCommandingItWithoutACommunicationError()
        {
            // A one-minute poll interval keeps a regular poll from replacing the injected record
            // while the test checks it.
            LightingPlantSettings.Default["PollTimeInterval"] = TimeSpan.FromMinutes(1);
            var events = new EventAggregator();
            using (var plant = NewPlant(events))
            {
                plant.DesiredEngineState = EngineState.On;
                // Waits for one real status before injecting a fault record.
                WaitFor(() => plant.StatusRecord != null);

                // Publishes a record reporting Off with the StartFailure bit set. InlineContext
                // runs the handler synchronously, so the assertions that follow see its effect.
                events.GetEvent<PamsLightingPlantRecordReceivedEvent>().Publish(new PamsLightingPlantRecordReceivedEventArgs
                {
                    LightingPlant = plant,
                    Record = new PamsLightingPlantStatusRecord { EngineState = EngineState.Off, ErrorMask = (uint)LightingPlantStatusBitfield.StartFailure }
                });

                // The fault resets the desired state to Unknown without recording a communication
                // error.
                Assert.Equal(EngineState.Unknown, plant.DesiredEngineState);
                Assert.Null(plant.CommunicationError);
            }
        }

        [Fact]
        public void ANewLoadCycleBringsItsTruckIntoTheLoadersCircuit()
        {
            var loader = new Device { Id = 202, Name = "LDR-CIRCUIT" };
            var truck = new Device { Id = 201, Name = "TRK-CIRCUIT" };
            // The navigator watches the singleton and is loaded before the cycle arrives, so it
            // observes the update.
            var navigator = new CircuitsNavigatorViewModel(ServerRoot.Instance, new EventAggregator());
            navigator.ViewLoaded();

            // The returned cycles are removed afterwards so that the singleton does not keep them
            // for later tests.
            var cycles = ServerRoot.Instance.UpdateTruckLoadCycles(new[] { new TruckLoadCycle { Id = 9201, Device = truck, Loader = loader, UtcLoad = DateTime.UtcNow } });

            // The loader's circuit must contain exactly one truck entry, and that entry's device
            // is the new cycle's truck.
            Assert.Equal(truck, navigator.Circuits.Single(c => c.Loader == loader).Trucks.Single().Device);
            navigator.ViewUnloaded();
            ServerRoot.Instance.RemoveTruckLoadCycles(cycles);
        }

        [Fact]
        public void TheServersLightingPlantIsFoundAndItsLoaderGetsACircuit()
        {
            var serverRoot = ServerRoot.Instance;
            // Merges the server's full master data into the singleton.
            serverRoot.UpdateMasterData(MasterDataTranslator.ToEntity(new DataService().GetMasterData(Token(), ListFilter.Any, null), serverRoot.MasterData, TimeZoneInfo.Utc));
            var events = new EventAggregator();
            // The container gives the controller the shared aggregator and a communication-service
            // type to resolve.
            var container = new UnityContainer().RegisterInstance<IEventAggregator>(events)
                .RegisterType<IPamsLightingPlantCommunicationService, PamsLightingPlantCommunicationService>();
            var navigator = new CircuitsNavigatorViewModel(serverRoot, events);
            try
            {
                new PamsLightingPlantController(events, container).Start();
                navigator.ViewLoaded();

                // Exactly one plant is expected, named LP01, and the navigator should list a
                // circuit for loader LDR01.
                Assert.Equal("LP01", PamsLightingPlantRoot.Instance.LightingPlants.Single().Device.Name);
                Assert.Contains(navigator.Circuits, c => c.Loader.Name == "LDR01");
            }
            finally
            {
                navigator.ViewUnloaded();
                serverRoot.ClearMasterData(); // the controller disposes its plants
            }
        }

        [Fact]
        public void DisablingALoadCycleKeepsItsTruckLoaderMaterialAndTonnage()
        {
            var token = Token();
            // The editor's Enable, Disable and Toggle commit the id and the new state (they ask first in a MessageBox, which Mono can't load).
            new DataService().CommitEntities(token, new[] { TruckLoadCycleTranslator.ToDTO(new TruckLoadCycle { Id = 1, IsEnabled = false }) });

            var read = new DataService().GetTruckLoadCycles(token, 101, 0, 1).Single();
            Assert.False(read.Enabled);
            // Fields not sent in the commit keep the stub's values: truck 101, loader 102,
            // material 1, tonnage 181.
            Assert.Equal((101, 102, 1, 181.0), (read.DeviceId, read.LoaderId.Value, read.MaterialId.Value, read.Tonnage.Value));
        }

        [Fact]
        public void ALoadCycleAddedInTheDialogIsCommitted()
        {
            var token = Token();
            // 08:00 UTC today. The allowed window spans the whole day, and the last dump falls 30
            // minutes later.
            var start = DateTime.UtcNow.Date.AddHours(8);
            var model = new AddOrEditLoadCyclesPresentationModel(new Dialog(), true)
            {
                UtcMinimumTime = start.Date, UtcMaximumTime = start.Date.AddDays(1), UtcFirstLoadCycleStartTime = start, UtcLastLoadCycleDumpTime = start.AddMinutes(30),
                SelectedDevice = new Device { Id = 101 }, SelectedLoader = new Device { Id = 102 }, Tonnage = 150,
            };
            // What the editor's CreateNewObjectsToCommit makes of one cycle (the editor holds WPF types, so it can't load under Mono).
            var dto = TruckLoadCycleTranslator.ToDTO(new TruckLoadCycle
            {
                IsEnabled = true, Device = model.SelectedDevice, Flags = TruckLoadCycleFlags.Manual, UtcStart = model.UtcFirstLoadCycleStartTime,
                UtcLoad = model.UtcFirstLoadCycleStartTime.AddMinutes(15), UtcEnd = model.UtcLastLoadCycleDumpTime,
                Loader = model.UpdateLoader ? model.SelectedLoader : null, Tonnage = model.UpdateTonnage ? model.Tonnage : null,
            });
            new DataService().CommitEntities(token, new[] { dto });

            // The cycle is read back by dto.Id.
            var read = new DataService().GetTruckLoadCycles(token, 101, dto.Id, 1).Single();
            Assert.Equal((102, 150.0, start.AddMinutes(30)), (read.LoaderId.Value, read.Tonnage.Value, read.UtcEndTime.Value));
        }

        [Fact]
        public void LoadCyclesReadFromTheServerAreExportedToCsv()
        {
            // Root.Instance is shared, so a site is set only if none exists yet.
            if (Root.Instance.ActiveSite == null) Root.Instance.ActiveSite = new Site { Name = "csv" };
            var token = Token();
            var service = new DataService();
            var masterData = MasterDataTranslator.ToEntity(service.GetMasterData(token, ListFilter.Any, null), new MasterData(), TimeZoneInfo.Utc);
            var path = Path.GetTempFileName();

            // What the editor's ExportToCsvCommand writes for the selected cycles (its SaveFileDialog can't load under Mono).
            CsvExport.WriteFile(path, service.GetTruckLoadCycles(token, 101, 0, 2).Select(dto => TruckLoadCycleTranslator.ToEntity(dto, masterData)));
            var lines = File.ReadAllLines(path);
            File.Delete(path);

            // One header plus two cycles gives three lines. Device names are quoted and ids are
            // not.
            Assert.Equal(3, lines.Length);
            Assert.Contains("Device,DeviceId", lines[0]);
            Assert.Contains("\"TRK01\",101", lines[1]);
            Assert.Contains("\"LDR01\",102", lines[2]);
        }

        private sealed class Dialog : IAddOrEditLoadCyclesDialog
        {
            public AddOrEditLoadCyclesPresentationModel Model { get; set; }
            public void Close(bool? dialogResult) { }
        }

        private sealed class InlineContext : SynchronizationContext
        {
            /// <summary>
            /// Runs the callback at once on the posting thread instead of queuing it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }
    }
}
