using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Stubs.PamsServer;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.LightingPlant;
using valtaZo.Sylar.Modules.PAMS.LoadManager.Views;
using valtaZo.Sylar.Modules.PAMS.Server;
using Xunit;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;
using LightingPlantSettings = valtaZo.Sylar.Modules.PAMS.LightingPlant.Properties.Settings;
using TruckLoadCycle = valtaZo.Sylar.Modules.PAMS.Server.TruckLoadCycle;

namespace Sylar.Tests.PamsModules2
{
    public class PamsModules2Tests : IDisposable
    {
        private readonly PamsServerStub _server = new PamsServerStub();
        private readonly int _port;
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public PamsModules2Tests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server.Start(_port);
            // The aggregator posts "UI thread" handlers to the context it finds: run them at once, on the calling thread.
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            // Points the plant's plug-in port at the stand-in (an application setting, as in the program's config file).
            LightingPlantSettings.Default["Port"] = _port;
            LightingPlantSettings.Default["PollTimeInterval"] = TimeSpan.FromMilliseconds(200);
            LightingPlantSettings.Default["BurstTimeInterval"] = TimeSpan.FromMilliseconds(100);
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            _server.Dispose();
        }

        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(15))
                Thread.Sleep(20);
            Assert.True(condition());
        }

        private static PamsLightingPlant NewPlant(IEventAggregator events) =>
            new PamsLightingPlant(new Device { Id = 103, Name = "LP01", IPAddress = "127.0.0.1" }, new PamsLightingPlantCommunicationService(events), events);

        [Fact]
        public void ALightingPlantSwitchedOnIsPolledUntilItRuns()
        {
            var events = new EventAggregator();
            using (var plant = NewPlant(events))
            {
                plant.DesiredEngineState = EngineState.On;

                WaitFor(() => plant.StatusRecord?.EngineState == EngineState.On);
                Assert.Equal("on", _server.LightingPlantEngine);
                Assert.Null(plant.CommunicationError);
            }
        }

        [Fact]
        public void AFaultReportedByThePlantStopsCommandingItWithoutACommunicationError()
        {
            LightingPlantSettings.Default["PollTimeInterval"] = TimeSpan.FromMinutes(1);
            var events = new EventAggregator();
            using (var plant = NewPlant(events))
            {
                plant.DesiredEngineState = EngineState.On;
                WaitFor(() => plant.StatusRecord != null);

                events.GetEvent<PamsLightingPlantRecordReceivedEvent>().Publish(new PamsLightingPlantRecordReceivedEventArgs
                {
                    LightingPlant = plant,
                    Record = new PamsLightingPlantStatusRecord { EngineState = EngineState.Off, ErrorMask = (uint)LightingPlantStatusBitfield.StartFailure }
                });

                Assert.Equal(EngineState.Unknown, plant.DesiredEngineState);
                Assert.Null(plant.CommunicationError);
            }
        }

        [Fact]
        public void ANewLoadCycleBringsItsTruckIntoTheLoadersCircuit()
        {
            var loader = new Device { Id = 202, Name = "LDR-CIRCUIT" };
            var truck = new Device { Id = 201, Name = "TRK-CIRCUIT" };
            var navigator = new CircuitsNavigatorViewModel(ServerRoot.Instance, new EventAggregator());
            navigator.ViewLoaded();

            var cycles = ServerRoot.Instance.UpdateTruckLoadCycles(new[] { new TruckLoadCycle { Id = 9201, Device = truck, Loader = loader, UtcLoad = DateTime.UtcNow } });

            Assert.Equal(truck, navigator.Circuits.Single(c => c.Loader == loader).Trucks.Single().Device);
            navigator.ViewUnloaded();
            ServerRoot.Instance.RemoveTruckLoadCycles(cycles);
        }

        private sealed class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }
    }
}
