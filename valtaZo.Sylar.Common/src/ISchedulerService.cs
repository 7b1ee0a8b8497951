/*
 * Contract for a timer exposing its interval bounds, current interval, enable flag, start, stop
 * and a Tick event.
 */
using System;

namespace valtaZo.Sylar.Common
{
    public interface ISchedulerService
    {
        TimeSpan MinInterval { get; }
        TimeSpan MaxInterval { get; }
        TimeSpan Interval { get; set; }
        Boolean IsEnabled { get; set; }
        void Start();
        void Stop();

        event EventHandler Tick;
    }
}
