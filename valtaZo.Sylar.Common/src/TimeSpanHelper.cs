/*
 * Limits a TimeSpan to the inclusive range from min to max.
 */
using System;

namespace valtaZo.Sylar.Common
{
    public static class TimeSpanHelper
    {
        public static TimeSpan Clamp(this TimeSpan value, TimeSpan min, TimeSpan max) =>
            value < min ? min : value > max ? max : value;
    }
}
