using System;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class TextMessage : ModifiableDataEntityBase
    {
        private int? _sourceDeviceId;
        private int? _destinationDeviceId;
        private string _message;
        private TextMessageStatus _status;
        private DateTime? _utcExpiryDate = DateTime.UtcNow.AddDays(1);
        private DateTime? _utcSentDate;
        private DateTime? _utcDeliveredDate;
        private DateTime? _utcReadDate;

        private bool _commitSourceDeviceId, _commitDestinationDeviceId, _commitMessage, _commitStatus, 
            _commitUtcExpiryDate;

        /// <summary>
        /// Get or sets the source device or user ID. A null value implies "System".
        /// </summary>
        public int? SourceDeviceId
        {
            get { return _sourceDeviceId; }
            set { _sourceDeviceId = value; _commitSourceDeviceId = true; }
        }

        /// <summary>
        /// Get or sets the destination device or user ID. A null value implies "Broadcast message to All".
        /// </summary>
        public int? DestinationDeviceId
        {
            get { return _destinationDeviceId; }
            set { _destinationDeviceId = value; _commitDestinationDeviceId = true; }
        }

        /// <summary>
        /// Gets or sets the text message.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; _commitMessage = true; }
        }

        /// <summary>
        /// Gets or sets the text message status.
        /// </summary>
        public TextMessageStatus Status
        {
            get { return _status; }
            set { _status = value; _commitStatus = true; }
        }

        /// <summary>
        /// Gets the UTC date that the text message was created (at the server).
        /// </summary>
        public DateTime Created { get; internal set; }

        /// <summary>
        /// Gets the UTC date and time that the text message was sent/uploaded by the client.
        /// </summary>
        public DateTime? UtcSentDate
        {
            get { return _utcSentDate; }
            internal set { _utcSentDate = value; }
        }

        /// <summary>
        /// Gets the UTC date and time that the text message was delivered to the client.
        /// </summary>
        public DateTime? UtcDeliveredDate
        {
            get { return _utcReadDate; }
            internal set { _utcReadDate = value; }
        }

        /// <summary>
        /// Gets the UTC date and time that the text message was read at the recipient end.
        /// </summary>
        public DateTime? UtcReadDate
        {
            get { return _utcDeliveredDate; }
            internal set { _utcDeliveredDate = value; }
        }

        /// <summary>
        /// Gets or sets the UTC expiry date of the text message. Messages that would ordinarily expire according to their deadline dates
        /// will be removed if they are not retrieved after having expired.
        /// </summary>
        public DateTime? UtcExpiryDate
        {
            get { return _utcExpiryDate; }
            set { _utcExpiryDate = value; _commitUtcExpiryDate = true; }
        }

        /// <summary>
        /// Sets participating commit properties to the stated XML element.
        /// </summary>
        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);

            xelm.Name = "txt";

            if (_commitSourceDeviceId)
                xelm.AddAttribute("srcid", _sourceDeviceId);
            if (_commitDestinationDeviceId)
                xelm.AddAttribute("dstid", _destinationDeviceId);
            if (_commitMessage)
                xelm.Add(_message);
            if (_commitStatus)
                xelm.AddAttribute("status", (ushort)_status);
            if (_commitUtcExpiryDate)
                xelm.AddAttribute("expirydate", _utcExpiryDate);
        }
    }
}
