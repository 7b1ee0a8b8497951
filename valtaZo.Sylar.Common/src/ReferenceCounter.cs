/*
 * Counts subscribers through weak references, so holding a count does not keep a subscriber alive.
 * Increment and Decrement raise CountChanging before the change and CountChanged after it, while
 * Clear raises only CountChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Common
{
	public class ReferenceCountChangingEventArgs : EventArgs
	{
		public int OldValue { get; set; }
		public int NewValue { get; set; }
	}

	public class ReferenceCounter
	{
		public ReferenceCounter(params object[] initialSubscribers)
		{
			_subscribers = new List<WeakReference>(initialSubscribers.Select(s => new WeakReference(s)));
		}

		public void Increment(object subscriber)
		{
			OnCountChanging(new ReferenceCountChangingEventArgs() { OldValue = Count, NewValue = Count + 1 });

			// Duplicates are allowed: incrementing twice with the same object adds two entries,
			// and each Decrement removes one.
			_subscribers.Add(new WeakReference(subscriber));

			OnCountChanged(EventArgs.Empty);
		}

		public void Decrement(object subscriber)
		{
			// Matching is by reference against the live target; once a subscriber has been
			// collected, its entry's Target is null, so passing null removes the first such entry.
			WeakReference subscriberReference = _subscribers.FirstOrDefault(w => w.Target == subscriber);

			if (subscriberReference != null)
			{
				OnCountChanging(new ReferenceCountChangingEventArgs() { OldValue = Count, NewValue = Count - 1 });

				_subscribers.Remove(subscriberReference);

				OnCountChanged(EventArgs.Empty);
			}
		}

		public void Clear()
		{
			_subscribers.Clear();

			OnCountChanged(EventArgs.Empty);
		}

		public int Count
		{
			// Counts dead entries too, until Decrement or Clear removes them.
			get { return _subscribers.Count; }
		}

		public event EventHandler<ReferenceCountChangingEventArgs> CountChanging;
		public event EventHandler CountChanged;

		protected virtual void OnCountChanging(ReferenceCountChangingEventArgs e)
		{
			if (CountChanging != null)
			{
				CountChanging(this, e);
			}
		}

		protected virtual void OnCountChanged(EventArgs e)
		{
			if (CountChanged != null)
			{
				CountChanged(this, e);
			}
		}

		private readonly List<WeakReference> _subscribers;
	}
}
