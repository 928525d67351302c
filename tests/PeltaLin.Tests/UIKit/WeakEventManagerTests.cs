/*
 * Checks that a weak-event listener built from a method-group delegate still delivers events after
 * forced garbage collections.
 */
using System;
using System.Runtime.CompilerServices;
using PeltaLin.UIKit;
using Xunit;

namespace PeltaLin.Tests.UIKit
{
    public class WeakEventManagerTests
    {
        class Subscriber
        {
            public int Count;
            public void OnChanged(object sender, EventArgs e) => Count++;
        }

        // The listener AddHandler makes for a method group; nothing else holds the delegate.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakEventManager<EventArgs>.Listener<EventArgs> Listen(object source, Subscriber subscriber)
        {
            // The cast creates a fresh delegate that only the listener refers to.
            return new WeakEventManager<EventArgs>.Listener<EventArgs>(source, (EventHandler<EventArgs>)subscriber.OnChanged);
        }

        [Fact]
        public void MethodGroupHandlerStillReceivesAfterACollection()
        {
            var source = new object();
            var subscriber = new Subscriber();
            var listener = Listen(source, subscriber);
            // Collect, run finalizers, then collect again, so anything freed by finalizers is gone
            // too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            listener.ReceiveWeakEvent(typeof(WeakEventManager<EventArgs>), source, EventArgs.Empty);

            Assert.True(listener.IsAlive());
            Assert.Equal(1, subscriber.Count);
            // Keeps the subscriber reachable to this point, so the test measures only whether the
            // delegate survives.
            GC.KeepAlive(subscriber);
        }
    }
}
