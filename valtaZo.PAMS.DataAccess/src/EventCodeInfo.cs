using System;
using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A Leica event code.
    /// </summary>
    public sealed class EventCodeInfo : ListEntityBase
    {
        #region Public Properties

        private int _vendorId;
        /// <summary>
        /// The ascribed device OEM that originates this event code.
        /// </summary>
        public int VendorId
        {
            get { return _vendorId; }
            set { _vendorId = value; _commitVendorId = true; }
        }

        private int _eventCode;
        /// <summary>
        /// A unique id code of the event under the device OEM.
        /// </summary>
        public int EventCode
        {
            get { return _eventCode; }
            set { _eventCode = value; _commitEventId = true; }
        }

        private byte? _fmi;
        /// <summary>
        /// The J1587 FMI (optional).
        /// </summary>
        public byte? Fmi
        {
            get { return _fmi; }
            set { _fmi = value; _commitFmi = true; }
        }

        private uint? _mid;
        /// <summary>
        /// The J1587 MID (optional).
        /// </summary>
        public uint? Mid
        {
            get { return _mid; }
            set { _mid = value; _commitMid = true; }
        }

        private byte _severity;
        /// <summary>
        /// An integer value assigned to the severity of the event.
        /// </summary>
        public byte Severity
        {
            get { return _severity; }
            set { _severity = value; _commitSeverity = true; }
        }

        private string _resolution = string.Empty;
        [Obsolete]
        public string Resolution
        {
            get { return _resolution; }
            set { _resolution = value; _commitResolution = true; }
        }

        private EventType _eventType;
        public EventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; _commitEventType = true; }
        }

        public EventCategory Category => GetCategory(_vendorId, _eventCode);
        #endregion

        #region Operations

        /// <summary>
        /// Gets the category of an event.
        /// </summary>
        /// <param name="vendorId">The device OEM.</param>
        /// <param name="code">The event code.</param>
        /// <returns>The category the event belongs to.</returns>
        public static EventCategory GetCategory(int vendorId, int code)
        {
            if (vendorId == 1 /*Leica*/)
            {
                if ((code >= 10501 && code <= 10504) ||
                    (code >= 805306371 && code <= 805306375))
                    return EventCategory.Proximiti;

                if (code >= 384 && code <= 415)
                    return EventCategory.RoadCondition;
            }

            return EventCategory.Other;
        }

        #endregion

        #region Information

        private bool _commitVendorId;
        private bool _commitEventId;
        private bool _commitFmi;
        private bool _commitMid;
        private bool _commitSeverity;
        private bool _commitResolution;
        private bool _commitEventType;

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "eventcode";

            if (_commitVendorId)
                xelm.AddAttribute("vendor", _vendorId);

            if (_commitEventId)
                xelm.AddAttribute("code", _eventCode);

            if (_commitFmi)
                xelm.AddAttribute("fmi", (int?)_fmi);

            if (_commitMid)
                xelm.AddAttribute("mid", (double?)_mid);

            if (_commitSeverity)
                xelm.AddAttribute("severity", (ushort)_severity);

            if (_commitResolution)
                xelm.AddAttribute("resolution", _resolution);

            if (_commitEventType)
                xelm.AddAttribute("eventtype", _eventType.ToString().ToLower());
        }

        #endregion

        public EventCodeInfo() { }
    }
}
