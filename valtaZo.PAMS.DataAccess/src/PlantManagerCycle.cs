using System;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Represents a plant manager cycle.
    /// </summary>
    public sealed class PlantManagerCycle : ModifiableDataEntityBase
    {
        /// <summary>
        /// The id of the device this cycle belongs to.
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// Cycle state flags.
        /// </summary>
        public uint Flags { get; set; }
        
        /// <summary>
        /// Cycle start time. This is the same as the last OffTime of a previous cycle (for this device ID).
        /// This could be null.
        /// </summary>
        public DateTime? UtcStartTime { get; set; }

        /// <summary>
        /// Cycle start position. This could be null.
        /// </summary>
        public GnssPosition StartPosition { get; set; }

        /// <summary>
        /// The timestamp when the device went on.
        /// </summary>
        public DateTime? UtcOnTime { get; set; }

        /// <summary>
        /// The position when the device went on.
        /// </summary>
        public GnssPosition OnPosition { get; set; }

        /// <summary>
        /// The method used to detect the power-on. 0=no power change, 1=power profile 1, 2=power profile 2, 3=manual.
        /// This could be null.
        /// </summary>
        public int? OnMethod { get; set; }

        /// <summary>
        /// The On SMU value. This could be null.
        /// </summary>
        public long? OnSmu { get; set; }

        /// <summary>
        /// The timestamp when the device went off.
        /// </summary>
        public DateTime? UtcOffTime { get; set; }

        /// <summary>
        /// The position when the device went off.
        /// </summary>
        public GnssPosition OffPosition { get; set; }
        
        /// <summary>
        /// The method used to detect the power-off. 0=no power change, 1=power profile 1, 2=power profile 2, 3=manual.
        /// This could be null.
        /// </summary>
        public int? OffMethod { get; set; }

        /// <summary>
        /// The Off SMU value. This could be null.
        /// </summary>
        public long? OffSmu { get; set; }

        /// <summary>
        /// The fuel used, in litres. This could be null.
        /// </summary>
        public double? FuelUsed { get; set; }

        /// <summary>
        /// Determines whether this cycle is enabled. This is simply a flag that is not actually used anywhere.
        /// However, it may be of use going forward.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// UTC timestamp of when this entry was created server-side.
        /// </summary>
        public DateTime UtcCreated { get; set; }
    }
}
