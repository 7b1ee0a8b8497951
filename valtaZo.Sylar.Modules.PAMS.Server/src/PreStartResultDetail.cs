/*
 * Records the outcome of one pre-start check: the check it belongs to, a UTC timestamp, a result
 * value and free-text notes. Each setter stores the value and raises PropertyChanged only when it
 * differs from the current one, and the timestamp setter first throws for any DateTime whose Kind
 * is not Utc.
 */
using valtaZo.PAMS.DataAccess;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public sealed class PreStartResultDetail : EntityBase
    {
        PreStartCheck _preStartCheck;
        DateTime _utcTimestamp = UtcMinValue;
        PreStartResultDetailResult _result;
        /// <summary>
        /// Notes starts as an empty string rather than null.
        /// </summary>
        string _notes = string.Empty;

        public PreStartCheck PreStartCheck
        {
            get { return _preStartCheck; }
            set
            {
                if (value != _preStartCheck)
                {
                    _preStartCheck = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("PreStartCheck"));
                }
            }
        }

        public DateTime UtcTimestamp
        {
            get { return _utcTimestamp; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", "value");

                if (value != _utcTimestamp)
                {
                    _utcTimestamp = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcTimestamp"));
                }
            }
        }

        public PreStartResultDetailResult Result
        {
            get { return _result; }
            set
            {
                if (value != _result)
                {
                    _result = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Result"));
                }
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (value != _notes)
                {
                    _notes = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Notes"));
                }
            }
        }

        /// <summary>
        /// Writes the four backing fields of the target directly, so the target raises no
        /// PropertyChanged events and the timestamp's Utc check is not rerun; the base copy runs
        /// afterwards.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as PreStartResultDetail)._preStartCheck = _preStartCheck;
            (target as PreStartResultDetail)._utcTimestamp = _utcTimestamp;
            (target as PreStartResultDetail)._result = _result;
            (target as PreStartResultDetail)._notes = _notes;

            base.CopyTo(target);
        }
    }
}
