/*
 * Holds one device's status of a given type for an item over a UTC start and end time, with an
 * enabled flag and a nullable active flag.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class TimedStatus : ModifiableDataEntityBase
    {
        public int DeviceId { get; set; }

        public TimedStatusType StatusType { get; set; }
        
        public int ItemId { get; set; }

        public bool? IsActive { get; set; }

        public DateTime UtcStartTime { get; set; }

        public DateTime UtcEndTime { get; set; }

        public bool IsEnabled { get; set; }
    }
}
