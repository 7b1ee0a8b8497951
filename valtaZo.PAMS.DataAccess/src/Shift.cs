/*
 * Serializes a shift to a shift element. It supports two time models: the obsolete UTC start and
 * end times, and a start offset plus a duration. Each setter raises a commit flag, and only
 * flagged values are written, all as whole milliseconds.
 */
using valtaZo.PAMS.DataAccess.Sync;
using System;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class Shift : ListEntityBase
    {
        /// <summary>
        /// The UTC pair backs the obsolete properties; the nullable pair backs the current ones.
        /// </summary>
        TimeSpan _startTimeAsTimeSinceMidnightUtc;
        TimeSpan _endTimeAsTimeSinceMidnightUtc;
        TimeSpan? _startTimeAsTimeSinceMidnight;
        TimeSpan? _duration;
        bool _commitStartTimeAsTimeSinceMidnightUtc;
        bool _commitEndTimeAsTimeSinceMidnightUtc;
        bool _commitStartTimeAsTimeSinceMidnight;
        bool _commitDuration;

        /// <summary>
        /// The false argument makes use of this property a compiler warning, not an error.
        /// Browsable(false) hides it from property designers.
        /// </summary>
        [Obsolete("Use StartTimeOfDayAsTimeSinceMidnight and Duration", false)]
        [System.ComponentModel.Browsable(false)]
        public TimeSpan StartTimeAsTimeSinceMidnightUtc
        {
            get { return _startTimeAsTimeSinceMidnightUtc; }
            set { _startTimeAsTimeSinceMidnightUtc = value; _commitStartTimeAsTimeSinceMidnightUtc = true; }
        }

        [Obsolete("Use StartTimeOfDayAsTimeSinceMidnight and Duration", false)]
        [System.ComponentModel.Browsable(false)]
        public TimeSpan EndTimeAsTimeSinceMidnightUtc
        {
            get { return _endTimeAsTimeSinceMidnightUtc; }
            set { _endTimeAsTimeSinceMidnightUtc = value; _commitEndTimeAsTimeSinceMidnightUtc = true; }
        }

        public TimeSpan? StartTimeOfDayAsTimeSinceMidnight
        {
            get { return _startTimeAsTimeSinceMidnight; }
            set { _startTimeAsTimeSinceMidnight = value; _commitStartTimeAsTimeSinceMidnight = true; }
        }

        public TimeSpan? Duration
        {
            get { return _duration; }
            set { _duration = value; _commitDuration = true; }
        }

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "shift";

            if(_commitStartTimeAsTimeSinceMidnightUtc)
            {
                // The cast truncates to whole milliseconds. For example, 06:30 gives 23400000.
                xelm.AddAttribute("starttime", (long)_startTimeAsTimeSinceMidnightUtc.TotalMilliseconds);
            }

            if(_commitEndTimeAsTimeSinceMidnightUtc)
            {
                xelm.AddAttribute("endtime", (long)_endTimeAsTimeSinceMidnightUtc.TotalMilliseconds);
            }

            if(_commitStartTimeAsTimeSinceMidnight)
            {
                // A null offset stays null rather than becoming 0.
                long? startOffsetMs = _startTimeAsTimeSinceMidnight.HasValue ?
                    (long)_startTimeAsTimeSinceMidnight.Value.TotalMilliseconds : (long?)null;
                // The long is widened to double? to fit the AddAttribute overload used here; null
                // still reaches it as null.
                xelm.AddAttribute("startoffsetms", startOffsetMs.HasValue ? (double?)startOffsetMs.GetValueOrDefault() : null);
            }

            if(_commitDuration)
            {
                // Same conversion as the start offset. For example, an 8 hour duration gives
                // 28800000.
                long? dur = _duration.HasValue ? (long)_duration.Value.TotalMilliseconds : (long?)null;
                xelm.AddAttribute("durationms", dur.HasValue ? (double?)dur.GetValueOrDefault() : null);
            }
        }
    }
}
