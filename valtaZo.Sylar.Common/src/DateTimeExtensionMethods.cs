/*
 * Inclusive range test: times equal to start or end count.
 */
using System;

namespace valtaZo.Sylar.Common
{
    public static class DateTimeExtensionMethods
    {
        public static bool IsBetween(this DateTime time, DateTime start, DateTime end) => time >= start && time <= end;
    }
}
