#region `using` directives

using System;
using System.Windows;

#endregion

namespace PeltaLin.Infrastructure.Event
{
    /// <summary>
    /// Receives events from the weak event manager and forwards them to a handler held only by a
    /// weak reference, so a registered handler does not keep its target alive.
    /// </summary>
    public class WeakEventListener<TSource, TEventArgs> : IWeakEventListener where TEventArgs : EventArgs
    {
        /// <summary>
        /// Every listener created for this type pair is kept here; entries whose handler has been
        /// collected are dropped on each construction and each delivery.
        /// </summary>
        private static readonly System.Collections.Generic.List<WeakEventListener<TSource, TEventArgs>> listeners = new System.Collections.Generic.List<WeakEventListener<TSource, TEventArgs>>();

        public WeakEventListener(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");

            _weakHandler = new WeakReference(handler);
            listeners.Add(this);
            // Purging after the add also drops this listener at once if its handler was already
            // collected.
            listeners.RemoveAll(o => o._weakHandler == null || !o._weakHandler.IsAlive);
        }
        private readonly WeakReference _weakHandler;

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // A collected handler yields null here, and the event is then silently skipped.
            var del = _weakHandler?.Target as EventHandler<TEventArgs>;
            if (del != null)
            {
                // The cast throws if the manager delivers arguments of another type.
                del(sender, (TEventArgs)e);
            }
            listeners.RemoveAll(o => o._weakHandler == null || !o._weakHandler.IsAlive);

            return true;
        }
    }
}
