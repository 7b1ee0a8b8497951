using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Figures of a loader's haul circuit.
    /// </summary>
    public static class CircuitInfo
    {
        /// <summary>
        /// The mean duration (start to end) of the complete truck load cycles, or zero when there are none.
        /// </summary>
        public static TimeSpan CalculateCycleTime(IEnumerable<TruckLoadCycle> loadCycles)
        {
            var durations = loadCycles.Where(lc => lc.UtcStart.HasValue && lc.UtcEnd.HasValue && lc.UtcEnd > lc.UtcStart)
                                      .Select(lc => (lc.UtcEnd.Value - lc.UtcStart.Value).Ticks).ToList();
            return durations.Count == 0 ? TimeSpan.Zero : TimeSpan.FromTicks((long)durations.Average());
        }
    }
}
