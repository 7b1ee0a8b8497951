using System;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Represents an event record.
    /// </summary>
    public sealed class PamsEvent : ModifiableDataEntityBase
    {
        #region Fields

        /// <summary>
        /// Determines whether this event has been acknowledged.
        /// </summary>
        private bool _isAcknowledged;
        /// <summary>
        /// Determines if <see cref="IsAcknowledged"/> must be committed/updated in sync process.
        /// </summary>
        private bool _commitIsAcknowledged;
        /// <summary>
        /// Determines is this event is current active.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Determines if active flag need to be updated during sync.
        /// </summary>
        private bool _commitIsActive;

        #endregion

        #region Properties

        /// <summary>
        /// The ID of the device that originated this event.
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// The type id of this event.
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// Timestamp when the event started.
        /// </summary>
        public DateTime? UtcStartTime { get; set; }

        /// <summary>
        /// Timestamp of when the event ended, or null if this is an ongoing event.
        /// </summary>
        public DateTime? UtcEndTime { get; set; }

        /// <summary>
        /// Determines whether this event is still active/ongoing.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                _commitIsActive = true;
            }
        }

        /// <summary>
        /// ID of the vendor that defined the <see cref="Code"/> for this event.
        /// </summary>
        public byte VendorId { get; set; }

        /// <summary>
        /// Raw (vendor) code for the event.
        /// </summary>
        public uint Code { get; set; }

        /// <summary>
        /// Severity of the event. 0 = none, 1 = low, 2 = medium, 3 = high.
        /// </summary>
        public byte Severity { get; set; }

        /// <summary>
        /// The position of the device when the event occurred.
        /// </summary>
        public GnssPosition StartPosition { get; set; }

        /// <summary>
        /// The position of the device when the event ended, if ended.
        /// </summary>
        public GnssPosition EndPosition { get; set; }

        /// <summary>
        /// The value captured at the time of the event, if any.
        /// </summary>
        public double? Value { get; set; }

        /// <summary>
        /// Determines whether this event has been acknowledged.
        /// </summary>
        public bool IsAcknowledged
        {
            get { return _isAcknowledged; }
            set
            {
                _isAcknowledged = value;
                _commitIsAcknowledged = true;
            }
        }

        /// <summary>
        /// Indicates the UTC timestamp when this event was acknowledged (if ever).
        /// </summary>
        public DateTime? UtcAcknowledged { get; set; } = UtcMinValue;

        /// <summary>
        /// The ID of the event code, if any.
        /// </summary>
        public int? EventCodeId { get; set; }

        #endregion

        /// <summary>
        /// Converts this instance to a Sync Element of type "event".
        /// </summary>
        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "event";

            if (_commitIsAcknowledged)
                xelm.AddAttribute("ack", IsAcknowledged ? "1" : "0");
            if (_commitIsActive)
                xelm.AddAttribute("active", IsActive);
        }
    }
}
