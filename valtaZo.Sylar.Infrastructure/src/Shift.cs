using System;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// A work shift: it starts each day at a local time of day and lasts a duration, possibly past midnight.
    /// </summary>
    public class Shift
    {
        public string Name { get; set; }
        public TimeSpan StartTimeOfDay { get; set; }
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Whether the local time falls in this shift, on its own day or as the tail of the shift that began the day before.
        /// </summary>
        public bool IsInShift(DateTime localTime)
        {
            var start = localTime.Date + StartTimeOfDay;
            if (start > localTime)
                start = start.AddDays(-1);
            return localTime < start + Duration;
        }

        public override string ToString() => Name;
    }
}
