/*
 * Checks PubSubEvent from EventAggregator: a filter lets only matching payloads through,
 * Unsubscribe stops delivery, and a subscriber that throws does not keep the others from running.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using Xunit;

namespace PeltaLin.Tests.Core
{
    public class EventAggregatorTests
    {
        [Fact]
        public void SubscriberGetsFilteredPayloadsUntilUnsubscribed()
        {
            var received = new List<int>();
            Action<int> handler = received.Add;
            var pubSub = new EventAggregator().GetEvent<PubSubEvent<int>>();
            pubSub.Subscribe(handler, ThreadOption.PublisherThread, true, n => n > 0);

            // -1 fails the n > 0 filter and 4 is published after Unsubscribe, so only 3 is
            // recorded.
            pubSub.Publish(-1);
            pubSub.Publish(3);
            pubSub.Unsubscribe(handler);
            pubSub.Publish(4);

            Assert.Equal(new[] { 3 }, received);
        }

        [Fact]
        public void ThrowingSubscriberDoesNotStopTheOthers()
        {
            int calls = 0;
            var pubSub = new EventAggregator().GetEvent<PubSubEvent>();
            pubSub.Subscribe(() => throw new InvalidOperationException(), ThreadOption.PublisherThread, true);
            pubSub.Subscribe(() => calls++, ThreadOption.PublisherThread, true);

            // Publish must neither throw nor skip the second handler, as calls reaching 1 proves.
            pubSub.Publish();

            Assert.Equal(1, calls);
        }
    }
}
