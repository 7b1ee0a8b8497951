using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Sylar.Tests.Prism
{
    public class PrismEventsTests
    {
        public class TextEvent : CompositePresentationEvent<string> { }

        private class Receiver
        {
            public readonly List<string> Received = new List<string>();
            public void OnText(string text) => Received.Add(text);
            public bool OnlyA(string text) => text == "a";
        }

        [Fact]
        public void PublishedEventReachesSubscriberButNotFilteredOne()
        {
            var textEvent = new EventAggregator().GetEvent<TextEvent>();
            var all = new Receiver();
            var filtered = new Receiver();
            textEvent.Subscribe(all.OnText);
            textEvent.Subscribe(filtered.OnText, ThreadOption.PublisherThread, true, filtered.OnlyA);

            textEvent.Publish("b");

            Assert.Equal(new[] { "b" }, all.Received);
            Assert.Empty(filtered.Received);
        }

        [Fact]
        public void WeakSubscriptionDoesNotKeepSubscriberAlive()
        {
            var textEvent = new EventAggregator().GetEvent<TextEvent>();
            WeakReference subscriber = null;
            // Subscribed on another thread so that no stack slot of this one still points at the receiver.
            var thread = new Thread(() => { var r = new Receiver(); textEvent.Subscribe(r.OnText); subscriber = new WeakReference(r); });
            thread.Start();
            thread.Join();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            Assert.False(subscriber.IsAlive);
        }
    }
}
