using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Implements a weakly referenced reference counter.
    /// </summary>
    public class ReferenceCounter
    {
        /// <summary>
        /// Indicates that the relevant subscriber count has changed.
        /// </summary>
        public event EventHandler CountChanged;

        /// <summary>
        /// Raises the CountChanged event.
        /// Inheritors of this class may want to override this method if they have additional handling requirements related to the CountChanged event.
        /// </summary>
        protected virtual void OnCountChanged(EventArgs e)
        {
            if (CountChanged != null)
            {
                CountChanged(this, e);
            }
        }

        readonly List<WeakReference> _subscribers;

        #region Constructors

        /// <summary>
        /// Creates a new ReferenceCounter.
        /// </summary>
        /// <param name="initialSubscribers">
        /// Initial subscribers.
        /// </param>
        public ReferenceCounter(params object[] initialSubscribers)
        {
            _subscribers = new List<WeakReference>(initialSubscribers.Select(s=>new WeakReference(s)));
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Adds a new subscriber to the reference counter.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        public void Increment(object subscriber)
        {
            _subscribers.Add(new WeakReference(subscriber));
            OnCountChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes a subscriber from the reference counter.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        public void Decrement(object subscriber)
        {
            var weakRef = _subscribers.FirstOrDefault(w=>w.Target == subscriber);
            if (weakRef != null)
            {
                _subscribers.Remove(weakRef);
                OnCountChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes all subscribers from the reference counter.
        /// </summary>
        public void Clear()
        {
            _subscribers.Clear();
            OnCountChanged(EventArgs.Empty);
        }

        #endregion // Methods

        #region Properties

        /// <summary>
        /// Gets the number of subscribers registered with the reference counter.
        /// </summary>
        public int Count
        {
            get { return _subscribers.Count(w => w.IsAlive); }
        }

        #endregion // Properties
    }
}
