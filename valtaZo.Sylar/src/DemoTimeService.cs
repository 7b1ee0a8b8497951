using System;
using System.Diagnostics;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// The clock of the demo mode (-demo): it starts at Root.DemoTime when the process starts and runs on from there.
    /// </summary>
    public class DemoTimeService : ITimeService
    {
        private static readonly DateTime ProcessStartUtc = Process.GetCurrentProcess().StartTime.ToUniversalTime();

        public DateTime UtcNow => Root.DemoTime + (DateTime.UtcNow - ProcessStartUtc);
    }
}
