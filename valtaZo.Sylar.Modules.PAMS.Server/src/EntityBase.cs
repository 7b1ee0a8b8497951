/*
 * Base class for the server module's editable entities: it holds a numeric Id, raises property
 * change notifications and caches validation text for IDataErrorInfo. Any change other than
 * IsSelected clears the cached error, so the next read of Error calls Validate again. Subclasses
 * override Validate, and override CopyTo while calling the base version to copy Id.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public abstract class EntityBase : SelectableBase, IDataErrorInfo
    {
        private long _id;

        public override string ToString()
        {
            return $"{base.ToString()}: Id={Id}";
        }

        /// <summary>
        /// Zero ticks with Kind set to Utc: the same instant as DateTime.MinValue, but marked as
        /// UTC.
        /// </summary>
        public static readonly DateTime UtcMinValue = new DateTime(0, DateTimeKind.Utc);

        /// <summary>
        /// The copy-to method must be overriden by subclasses and call the base class implementation to set the property backers in the
        /// derived class target.
        /// </summary>
        /// <param name="target"></param>
        public virtual void CopyTo(object target)
        {
            var targetOfExpectedType = target as EntityBase;
            if (targetOfExpectedType != null)
            {
                targetOfExpectedType._id = _id;
                // An empty property name tells listeners that every property changed, and through
                // the override below it also clears the cached error.
                targetOfExpectedType.OnPropertyChanged(new PropertyChangedEventArgs(string.Empty));
            }
            else
            {
                ThrowCopyToArgumentException(typeof(EntityBase), "target");
            }
        }

        protected void ThrowCopyToArgumentException(Type type, string parameterName)
        {
            throw new ArgumentException("Value must be an instance of " + type.Name, parameterName);
        }

        public static bool IsValidId(long id)
        {
            // Accepts 1 through uint.MaxValue - 1, so 0, negative values and 4294967295 all fail.
            return ((id > 0) && (id < uint.MaxValue));
        }

        public long Id
        {
            get { return _id; }
            set
            {
                if (value != _id)
                {
                    _id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
                }
            }
        }

        #region IDataErrorInfo implementation

        private string _error = string.Empty;

        public string Error
        {
            get
            {
                if (_error == null)
                {
                    // Null means stale, so this reruns whole-entity validation and caches the
                    // result.
                    _error = Validate();
                }
                return _error;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // The field is empty at the start and after Error found nothing, so per-column
                // checks are skipped until a property change sets it to null.
                if (_error == string.Empty)
                {
                    // The entity has been validation already
                    return string.Empty;
                }
                else
                {
                    return Validate(columnName);
                }
            }
        }

        protected virtual string Validate(string columnName = "")
        {
            return string.Empty;
        }

        #endregion

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Selection changes keep the cached validation result.
            if (e.PropertyName != "IsSelected")
            {
                _error = null;
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>Raises PropertyChanged for the calling property (the form the newer entities call).</summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected TimeSpan ClampPositiveAndTruncateToSeconds(TimeSpan timeSpan)
        {
            var timeSpanClamp = timeSpan < TimeSpan.Zero ? TimeSpan.Zero : timeSpan;
            // Negative spans become zero and fractions of a second are dropped: 90.7 s gives 90 s,
            // and -5 s gives 0.
            return TimeSpan.FromTicks((timeSpanClamp.Ticks / TimeSpan.TicksPerSecond) * TimeSpan.TicksPerSecond);
        }
    }
}
