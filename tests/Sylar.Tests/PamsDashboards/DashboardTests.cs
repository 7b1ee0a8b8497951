using System;
using System.Linq;
using Parameters = valtaZo.PAMS.DataAccess.Parameters;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production;
using Xunit;
using Shift = valtaZo.Sylar.Infrastructure.Shift;

namespace Sylar.Tests.PamsDashboards
{
    public class DashboardTests
    {
        [Fact]
        public void LoaderProductivityFollowsItsLoadCycles()
        {
            if (Root.Instance.ActiveSite == null) Root.Instance.ActiveSite = new Site { Name = "dashboards" };
            var start = DateTime.UtcNow.AddHours(-2);
            var factory = new ProductionDataFactory(ServerRoot.Instance, Root.Instance, new FixedTimeSpan(start, start.AddHours(3)));
            var loader = new Device { Id = 917001, Name = "EX1" };
            var truck = new Device { Id = 917002, Name = "HT1" };
            var rates = factory.GetProductionRatesOrAddNew(loader);

            ServerRoot.Instance.UpdateTruckLoadCycles(new[] { 10, 20, 30 }.Select(m => new TruckLoadCycle
                { Id = 917000 + m, Device = truck, Loader = loader, UtcLoad = start.AddMinutes(m), Tonnage = 100, IsEnabled = true }).ToList());

            double RateAt(int minutes) => rates.ProdRates.Single(r => r.UtcTime == start.AddMinutes(minutes)).ProdRate;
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
            Assert.Equal(TimeSpan.FromMinutes(15), CircuitInfo.CalculateCycleTime(cycles));
        }

        [Fact]
        public void BrakeCellIsOverThresholdWhenAnyBrakeIs()
        {
            ServerRoot.Instance.SiteSettings = new PamsServerSiteSettings { BrakeTempThreshold = 300 };
            var truck = new Device { Id = 917003, Name = "HT2" };
            var cell = new BrakeTemperatureCellViewModel(truck, ServerRoot.Instance, Root.Instance);
            cell.BindDevice();

            ServerRoot.Instance.GetLiveParameterOrAddNew(truck, Parameters.RearRightBrakeTemperature).Value = 250f;
            Assert.False(cell.IsOverThreshold);
            ServerRoot.Instance.GetLiveParameterOrAddNew(truck, Parameters.FrontLeftBrakeTemperature).Value = 320f;
            Assert.True(cell.IsOverThreshold);
            cell.UnbindDevice();
        }

        private sealed class FixedTimeSpan : ITimeSpanService
        {
            private readonly DateTime _start, _end;
            public FixedTimeSpan(DateTime start, DateTime end) { _start = start; _end = end; }
            public bool IsInTimeSpan(DateTime utcTime) => utcTime >= _start && utcTime < _end;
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
