/*
 * Supplies the current UTC time from the system clock through ITimeService.
 */
using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    public class TimeService : ITimeService
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}
