#region `using` directives

using System;
using System.Windows;

#endregion

namespace PeltaLin.Infrastructure.Event
{
    /// <summary>
    /// Receives events from the weak event manager and forwards them to a handler that lives as
    /// long as its target, so a registered handler does not keep its target alive.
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
            var target = handler.Target;
            if (target != null)
            {
                var roots = handlerRoots.GetOrCreateValue(target);
                lock (roots)
                    roots.Add(handler);
            }
            else
                _staticHandler = handler;
            listeners.Add(this);
            // Purging after the add also drops this listener at once if its handler was already
            // collected.
            listeners.RemoveAll(o => o._weakHandler == null || !o._weakHandler.IsAlive);
        }
        private readonly WeakReference _weakHandler;

        /// <summary>
        /// Keeps each handler alive exactly as long as its target is alive.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, System.Collections.Generic.List<Delegate>> handlerRoots = new System.Runtime.CompilerServices.ConditionalWeakTable<object, System.Collections.Generic.List<Delegate>>();

        /// <summary>
        /// A handler for a static method has no target, so it is held directly.
        /// </summary>
        private readonly EventHandler<TEventArgs> _staticHandler;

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
