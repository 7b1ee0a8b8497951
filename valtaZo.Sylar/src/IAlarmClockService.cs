/*
 * Contract: set an alarm for a UTC time, stop it, receive Ring.
 */
using System;

namespace valtaZo.Sylar
{
    public interface IAlarmClockService
    {
        void Set(DateTime utcAlarm);

        void Stop();

        event EventHandler Ring;
    }
}
