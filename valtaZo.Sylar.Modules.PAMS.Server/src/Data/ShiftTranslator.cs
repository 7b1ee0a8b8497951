/*
 * Converts shifts between the data-access DTO, the entity and the protocol-buffer message. The
 * entity holds a shift as a local start time of day plus a duration. The DTO carries both that
 * local form and a UTC start and end since midnight, so the DTO paths need a TimeZoneInfo. The
 * message carries only the local form and needs none. h24 wraps times into one day.
 */
using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class ShiftTranslator
    {
        private static TimeSpan h24 = TimeSpan.FromHours(24);
        /// <summary>
        /// Uses the local start and duration when both are present. Otherwise it derives them from
        /// the UTC times. In that case those times and UtcLastModified must be non-null, or the
        /// casts and .Value throw InvalidOperationException.
        /// </summary>
        public static Shift ToEntity(valtaZo.PAMS.DataAccess.Shift dto, TimeZoneInfo timeZone)
        {
            TimeSpan startTimeOfDay;
            TimeSpan duration;
            if (dto.StartTimeOfDayAsTimeSinceMidnight != null && dto.Duration != null)
            {
                startTimeOfDay = dto.StartTimeOfDayAsTimeSinceMidnight.Value;
                duration       = dto.Duration.Value;

            }
            else
            {
                var startUtcTime = (TimeSpan)dto.StartTimeAsTimeSinceMidnightUtc;
                var endUtcTime   = (TimeSpan)dto.EndTimeAsTimeSinceMidnightUtc;
                // The offset is taken at the record's last-modified instant. Example: UTC start
                // 22:00, end 06:00 and offset +10h give start 32:00, wrapped to 08:00. The
                // duration is 06:00 − 22:00 = −16h, plus 24h = 8h.
                var utcOffset    = timeZone.GetUtcOffset(dto.UtcLastModified.Value);

                startTimeOfDay = startUtcTime + utcOffset;

                while (startTimeOfDay >= h24)
                {
                    startTimeOfDay -= h24;
                }
                while (startTimeOfDay < TimeSpan.Zero)
                {
                    startTimeOfDay += h24;
                }

                // Equal start and end give a zero duration, not 24h.
                duration         = endUtcTime - startUtcTime;
                if (duration < TimeSpan.Zero)
                    duration = duration.Add(h24);
            }

            var entity = new Shift
            {
                StartTimeOfDay = startTimeOfDay,
                Duration         = duration
            };

            ListEntityBaseTranslator.ToEntity(dto, entity);

            return entity;
        }

        /// <summary>
        /// Rejects a negative Duration or StartTimeOfDay. It then converts using the offset in
        /// effect now, not at UtcLastModified.
        /// </summary>
        public static valtaZo.PAMS.DataAccess.Shift ToDTO(Shift ent, TimeZoneInfo timeZone)
        {
            if (ent.Duration < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("Duration must be a positive time span");
            }
            if (ent.StartTimeOfDay < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException("StartTimeOfDay must be a positive time span");
            }

            var utcOffset               = timeZone.GetUtcOffset(DateTime.Now);
            var startTimeAsUtcFromMdNt  = ent.StartTimeOfDay - utcOffset;
            while (startTimeAsUtcFromMdNt < TimeSpan.Zero)
            {
                startTimeAsUtcFromMdNt  += h24;
            }
            // Example: start 08:00 with offset +10h gives a UTC start of −2h, wrapped to 22:00. An
            // 8h duration makes 30:00, wrapped to 06:00. An end of exactly 24:00 is kept, since
            // the loop runs only above 24h.
            var endTimeAsUtcFromMdNt    = startTimeAsUtcFromMdNt + ent.Duration;

            while (endTimeAsUtcFromMdNt > h24)
            {
                endTimeAsUtcFromMdNt -= h24;
            }

            // Both forms are written, so ToEntity reads the local pair straight back.
            var dto = new  valtaZo.PAMS.DataAccess.Shift
            {
                StartTimeAsTimeSinceMidnightUtc = startTimeAsUtcFromMdNt,
                EndTimeAsTimeSinceMidnightUtc = endTimeAsUtcFromMdNt,
                StartTimeOfDayAsTimeSinceMidnight = ent.StartTimeOfDay,
                Duration                        = ent.Duration
            };

            ListEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.Shift ToBuf(Shift ent)
        {
            var buf = new ProtocolBuffers.Shift
            {
                Id              = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled       = ent.IsEnabled,
                Name            = ent.Name    ?? String.Empty,
                Code            = ent.Code    ?? String.Empty,
                StartTimeOfDay  = Duration.FromTimeSpan(ent.StartTimeOfDay),
                Duration        = Duration.FromTimeSpan(ent.Duration)
            };
            return buf;
        }

        public static Shift ToEntity(ProtocolBuffers.Shift buf)
        {
            var entity = new Shift
            {
                Id              = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled       = buf.IsEnabled,
                Name            = buf.Name,
                Code            = buf.Code,
                StartTimeOfDay  = buf.StartTimeOfDay.ToTimeSpan(),
                Duration        = buf.Duration.ToTimeSpan(),
                IsChanged       = false
            };
            return entity;
        }
    }
}
