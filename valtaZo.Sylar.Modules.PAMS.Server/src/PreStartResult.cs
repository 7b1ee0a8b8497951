/*
 * Records one pre-start check outcome: the device and operator, start and end times, the check
 * list used, an overall result, a creation time and detail entries keyed by their Id. Each setter
 * raises PropertyChanged only when the value differs, using nameof for the property name. The
 * three time setters first reject any DateTime whose Kind is not Utc. CopyTo writes the scalar
 * fields straight onto the target, runs the EntityBase copy, and then rebuilds the target's detail
 * collection from this one. The class is sealed.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System;
    using System.ComponentModel;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System.Xml.Serialization;
    using System.Collections.Generic;

    public sealed class PreStartResult : EntityBase
    {
        #region Fields
        /// <summary>
        /// Only the creation time has an initializer; start and end read as DateTime.MinValue with
        /// Unspecified kind until they are set.
        /// </summary>
        private DateTime _utcCreated = UtcMinValue;
        private Device _device;
        private Operator _operator;
        private DateTime _utcStart;
        private DateTime _utcEnd;
        private PreStartCheckList _checkList;
        private PreStartResultResult _result;

        #endregion


        #region Public properties

        #region Device

        /// <summary>
        /// Gets or sets the Device property.
        /// </summary>
        public Device Device
        {
            get { return _device; }
            set
            {
                if (value != _device)
                {
                    _device = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Device)));
                }
            }
        }

        #endregion

        #region Operator

        /// <summary>
        /// Gets or sets the Operator property.
        /// </summary>
        public Operator Operator
        {
            get { return _operator; }

            set
            {
                if (value != _operator)
                {
                    _operator = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Operator)));
                }
            }
        }

        #endregion

        #region UtcStart

        /// <summary>
        /// Gets or sets the UtcStart property.
        /// </summary>
        public DateTime UtcStart
        {
            get { return _utcStart; }
            set
            {
                // Throws for Local or Unspecified kinds before comparing, so a non-Utc value is
                // rejected even if its ticks match the stored time; UtcEnd and UtcCreated behave
                // the same way.
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }

                if (value != _utcStart)
                {
                    _utcStart = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(UtcStart)));
                }
            }
        }

        #endregion

        #region UtcEnd

        /// <summary>
        /// Gets or sets the UtcEnd property.
        /// </summary>
        public DateTime UtcEnd
        {
            get { return _utcEnd; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }

                if (value != _utcEnd)
                {
                    _utcEnd = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(UtcEnd)));
                }
            }
        }

        #endregion

        #region CheckList

        /// <summary>
        /// Gets or sets the CheckList property.
        /// </summary>
        public PreStartCheckList CheckList
        {
            get { return _checkList; }

            set
            {
                if (value != _checkList)
                {
                    _checkList = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(CheckList)));
                }
            }
        }

        #endregion

        #region Result

        /// <summary>
        /// Gets or sets the Result property.
        /// </summary>
        public PreStartResultResult Result
        {
            get { return _result; }
            set
            {
                if (value != _result)
                {
                    _result = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Result)));
                }
            }
        }

        #endregion

        #region UtcCreated

        /// <summary>
        /// Gets or sets the UtcCreated property.
        /// </summary>
        public DateTime UtcCreated
        {
            get { return _utcCreated; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }

                if (value != _utcCreated)
                {
                    _utcCreated = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(UtcCreated)));
                }
            }
        }
        #endregion


        /// <summary>
        /// The key selector reads each detail's Id, so details are indexed by that long value. The
        /// collection is created with the entity and the property has no setter, so callers change
        /// its contents rather than replace it.
        /// </summary>
        private IndexedObservableCollection<PreStartResultDetail, long> _details = new IndexedObservableCollection<PreStartResultDetail, long>(ent => ent.Id);
        public IndexedObservableCollection<PreStartResultDetail, long> Details { get => _details; }

        #endregion Public properties

        #region IEntity implementation

        /// <summary>
        /// Target must be a PreStartResult; the as-cast yields null otherwise and the first field
        /// write throws NullReferenceException. Fields are assigned directly, so the target raises
        /// no notifications and skips the Utc kind checks for these values.
        /// </summary>
        public override void CopyTo(object target)
        {
            var targ = (target as PreStartResult);
            targ._device = _device;
            targ._operator = _operator;
            targ._utcStart = _utcStart;
            targ._utcEnd = _utcEnd;
            targ._checkList = _checkList;
            targ._result = _result;
            targ._utcCreated = _utcCreated;

            base.CopyTo(target);

            // Clearing first makes the target's details match this instance's instead of adding to
            // them. For example, a target holding 3 details, copied from a source with 2, ends
            // with those 2.
            targ.Details.Clear();
            foreach (PreStartResultDetail det in Details)
                targ.Details.Add(det);
        }
        #endregion

        #region Private methods

        #endregion
    }
}
