/*
 * Holds a text message between devices: source and destination devices, the text, a status, a seen
 * flag, nullable UTC times for sending, delivery, reading and expiry, and a last-modified time.
 * Every setter raises a change notification only when the value changes, and every time setter
 * rejects values whose DateTimeKind is not Utc. CopyTo goes through the target's setters, so the
 * copy raises notifications and passes the same UTC checks before the base class copies the rest.
 * PeerDevice picks whichever device is set, destination first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class OperatorMessage : EntityBase
    {
        #region Private Fields

        /// <summary>
        /// CopyTo hands this value to the target's UtcLastModified setter, so it must carry
        /// DateTimeKind.Utc even when never assigned, or the copy throws.
        /// </summary>
        DateTime _utcLastModified = UtcMinValue;

        Device _sourceDevice;
        Device _destinationDevice;
        string _text;
        TextMessageStatus _status;
        DateTime? _utcSent;
        DateTime? _utcDeliveredDate;
        DateTime? _utcReadDate;
        DateTime? _utcExpireDate;
        bool _isSeen;

        #endregion

        #region Overrides

        public override string ToString()
        {
            return String.Format("Operator message id={0}", Id.ToString());
        }

        /// <summary>
        /// Values go through the target's setters, so the target raises one notification per
        /// property that differs and applies its own UTC checks; the as casts give null for a
        /// target of any other type.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as OperatorMessage).SourceDevice = _sourceDevice;
            (target as OperatorMessage).DestinationDevice = _destinationDevice;
            (target as OperatorMessage).Text = _text;
            (target as OperatorMessage).Status = _status;
            (target as OperatorMessage).UtcLastModified = _utcLastModified;
            (target as OperatorMessage).UtcSent = _utcSent;
            (target as OperatorMessage).UtcDeliveredDate = _utcDeliveredDate;
            (target as OperatorMessage).UtcReadDate = _utcReadDate;
            (target as OperatorMessage).UtcExpiryDate = _utcExpireDate;
            (target as OperatorMessage).IsSeen = _isSeen;

            base.CopyTo(target);
        }

        #endregion

        #region Properties

        public Device SourceDevice
        {
            get { return _sourceDevice; }
            set
            {
                if (value != _sourceDevice)
                {
                    _sourceDevice = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SourceDevice"));
                }
            }
        }


        public Device DestinationDevice
        {
            get { return _destinationDevice; }
            set
            {
                if (value != _destinationDevice)
                {
                    _destinationDevice = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DestinationDevice"));
                }
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // string.Equals compares ordinally and accepts null on either side, so setting
                // null over null raises nothing.
                if (! string.Equals(value, _text))
                {
                    _text = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Text"));
                }
            }
        }

        public TextMessageStatus Status
        {
            get { return _status; }
            set
            {
                if (! value.Equals(_status))
                {
                    _status = value; 
                    OnPropertyChanged(new PropertyChangedEventArgs("Status"));
                }
            }
        }

        public DateTime UtcLastModified
        {
            get { return _utcLastModified; }
            set
            {
                // The Kind check runs before the equality check, and DateTime.Equals compares
                // ticks only, so a Local value with the same ticks as the stored one still throws
                // instead of being ignored.
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", "value");

                if (! value.Equals(_utcLastModified))
                {
                    _utcLastModified = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcLastModified"));
                }
            }
        }

        public DateTime? UtcSent
        {
            get { return _utcSent; }
            set
            {
                // Null clears the time and is always accepted; only a present value has to be UTC.
                if (value != null)
                { 
                    if (value.Value.Kind != DateTimeKind.Utc)
                        throw new ArgumentException("DateTime kind must be Utc", "value");
                }

                // Calling Equals on a null DateTime? is allowed and is true only when _utcSent is
                // also null, so null over null raises nothing while a time over null raises
                // "UtcSent".
                if (! value.Equals(_utcSent))
                {
                    _utcSent = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcSent"));
                }
            }
        }

        public DateTime? UtcDeliveredDate
        {
            get { return _utcDeliveredDate; }
            set
            {
                if (value != null)
                { 
                    if (value.Value.Kind != DateTimeKind.Utc)
                        throw new ArgumentException("DateTime kind must be Utc", "value");
                }

               if (! value.Equals(_utcDeliveredDate))
                {
                    _utcDeliveredDate = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcDeliveredDate"));
                }
            }
        }

        public DateTime? UtcReadDate
        {
            get { return _utcReadDate; }
            set
            {
                if (value != null)
                { 
                    if (value.Value.Kind != DateTimeKind.Utc)
                        throw new ArgumentException("DateTime kind must be Utc", "value");
                }

                if (! value.Equals(_utcReadDate))
                {
                    _utcReadDate = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcReadDate"));
                }
            }
        }


        /// <summary>
        /// Backed by _utcExpireDate; the notification uses the property name UtcExpiryDate, not the
        /// field name.
        /// </summary>
        public DateTime? UtcExpiryDate
        {
            get { return _utcExpireDate; }
            set
            {
                if (value != null)
                { 
                    if (value.Value.Kind != DateTimeKind.Utc)
                        throw new ArgumentException("DateTime kind must be Utc", "value");
                }

                if (! value.Equals(_utcExpireDate))
                {
                    _utcExpireDate = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcExpiryDate"));
                }
            }
        }

        public bool IsSeen
        {
            get { return _isSeen; }
            set
            {
                if (value != _isSeen)
                {
                    _isSeen = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsSeen"));
                }
            }
        }


        /// <summary>
        /// Returns DestinationDevice when set, otherwise SourceDevice, otherwise null; with both
        /// set the source is never returned. It raises no notification of its own when either
        /// device changes.
        /// </summary>
        public Device PeerDevice
        {
            get
            {
                if (DestinationDevice != null)
                    return DestinationDevice;
                else if (SourceDevice != null)
                    return SourceDevice;
                else
                    return null;
            }
        }

        #endregion
    }
}
