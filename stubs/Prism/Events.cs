// Stand-in for Prism 4: the event aggregator. Subscribers are held by weak reference unless kept alive;
// UIThread handlers are posted to the UI context captured when the aggregator was created.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption { PublisherThread, UIThread, BackgroundThread }

    public class SubscriptionToken { }

    public abstract class EventBase
    {
        internal SynchronizationContext UIContext;
    }

    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var e)) _events.Add(typeof(TEvent), e = new TEvent { UIContext = _uiContext });
                return (TEvent)e;
            }
        }
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private sealed class Subscription
        {
            public DelegateReference Action, Filter;
            public ThreadOption Thread;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var subscription = new Subscription
            {
                Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                Thread = threadOption
            };
            lock (_subscriptions) _subscriptions.Add(subscription);
            // The token refers to no subscription, so unsubscribing works only by passing the
            // action.
            return new SubscriptionToken();
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            // Removes every matching subscription, whereas Prism 4 removes only the first one that
            // matches.
            lock (_subscriptions) _subscriptions.RemoveAll(s => s.Action.Matches(subscriber));
        }

        public virtual void Publish(TPayload payload)
        {
            var calls = new List<(Action<TPayload> action, Predicate<TPayload> filter, ThreadOption thread)>();
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s =>
                {
                    var action = (Action<TPayload>)s.Action.Target;
                    var filter = (Predicate<TPayload>)s.Filter?.Target;
                    if (action == null || (s.Filter != null && filter == null)) return true;
                    calls.Add((action, filter, s.Thread));
                    return false;
                });
            }
            foreach (var (action, filter, thread) in calls)
            {
                if (filter != null && !filter(payload)) continue;
                if (thread == ThreadOption.BackgroundThread) ThreadPool.QueueUserWorkItem(_ => action(payload));
                else if (thread == ThreadOption.UIThread) PostToUI(action, payload);
                else action(payload);
            }
        }

        private void PostToUI(Action<TPayload> action, TPayload payload)
        {
            var context = UIContext ?? UIDispatcher.Context();
            if (context != null) context.Post(_ => action(payload), null);
            else action(payload);
        }
    }

    // Holds a delegate strongly, or its target weakly so that a subscription does not keep the subscriber alive.
    internal sealed class DelegateReference
    {
        private readonly Delegate _strong;
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Type _type;

        public DelegateReference(Delegate d, bool keepAlive)
        {
            if (keepAlive || d.Target == null) _strong = d;
            else { _target = new WeakReference(d.Target); _method = d.Method; _type = d.GetType(); }
        }

        public Delegate Target
        {
            get
            {
                if (_strong != null) return _strong;
                var target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_type, target, _method);
            }
        }

        public bool Matches(Delegate d) => _strong != null ? _strong.Equals(d) : _target.Target == d.Target && _method == d.Method;
    }
}
