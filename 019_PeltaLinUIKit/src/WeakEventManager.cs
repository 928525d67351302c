using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.UIKit
{
    /// <summary>
    /// <see cref="WeakEventManager{TEventArgs}"/>.
    /// </summary>
    /// <typeparam name="TEventSource">TEventSource</typeparam>
    /// <typeparam name="TEventArgs">TEventArgs</typeparam>
    public class WeakEventManager<TEventSource, TEventArgs> : WeakEventManager<TEventArgs>
        where TEventArgs : EventArgs
    {
        /// <summary>
        /// Private constructor; instances come only from the base GetCurrentManager, which builds a
        /// WeakEventManager&lt;TEventArgs&gt;, never this type.
        /// </summary>
        private WeakEventManager(string eventName) : base(eventName, typeof(TEventSource))
        {
        }

        /// <summary>
        /// Add a handler for the given source's event.
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="eventName">Event name</param>
        /// <param name="handler">Handler</param>
        public static void AddHandler(TEventSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            // Managers are shared per event name and source type, so all sources of one type share
            // one manager and listener list.
            GetCurrentManager(eventName, typeof(TEventSource)).AddHandler(source, handler);
        }

        /// <summary>
        /// Remove a handler for the given source's event.
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="eventName">Event Name</param>
        /// <param name="handler">Handler</param>
        public static void RemoveHandler(TEventSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            GetCurrentManager(eventName, typeof(TEventSource)).RemoveHandler(source, handler);
        }
    }

    /// <summary>
    /// <see cref="WeakEventManager{TEventArgs}"/>.
    /// </summary>
    /// <typeparam name="TEventArgs">TEventArgs</typeparam>
    public class WeakEventManager<TEventArgs> : WeakEventManager where TEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="MethodInfo"/> of the DeliverEvent method.
        /// </summary>
        private static MethodInfo s_DeliverEventMethodInfo;

        /// <summary>
        /// The <see cref="MethodInfo"/> of the DeliverEvent method.
        /// </summary>
        protected static MethodInfo DeliverEventMethodInfo => s_DeliverEventMethodInfo;

        static WeakEventManager()
        {
            // Binds to the framework WeakEventManager's non-public DeliverEvent method, which
            // forwards raised events to listeners registered for the source.
            s_DeliverEventMethodInfo = typeof(WeakEventManager).GetMethod("DeliverEvent", BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Collect all managers.
        /// </summary>
        private static readonly ConcurrentDictionary<string, WeakEventManager<TEventArgs>> managers = new ConcurrentDictionary<string, WeakEventManager<TEventArgs>>();

        /// <summary>
        /// Current delegate handler instance.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private Delegate _handler;
        /// <summary>
        /// Looked up once per manager; a missing event name throws in the constructor.
        /// </summary>
        private EventInfo _eventInfo;
        private string _eventName;
        /// <summary>
        /// Used only to find listeners again on removal and to prune dead ones; delivery goes
        /// through the framework listener list.
        /// </summary>
        private List<Listener<TEventArgs>> listeners = new List<Listener<TEventArgs>>();

        /// <summary>
        /// Initialize a new instance of <see cref="WeakEventManager{TEventArgs}"/>.
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="sourceType">Source type</param>
        /// <exception cref="ArgumentException">Not exists event name.</exception>
        protected WeakEventManager(string eventName, Type sourceType)
        {
            this._eventName = eventName;
            this._eventInfo = sourceType.GetEvent(this._eventName);
            // Fails fast when the source type has no public event with this name.
            if (_eventInfo == null) throw new ArgumentException(eventName);
            // The handler is an open delegate to DeliverEvent bound to this manager, typed to the
            // event's own handler type so it can be attached to the event.
            this._handler = Delegate.CreateDelegate(this._eventInfo.EventHandlerType, this, DeliverEventMethodInfo);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this._eventName + base.ToString();
        }

        /// <summary>
        /// Add an event listener.
        /// </summary>
        public void AddHandler(object source, EventHandler<TEventArgs> handler)
        {
            // The listener holds source and handler weakly; the handler delegate lives as long as
            // its target, so a method group or lambda keeps firing while its target is alive.
            Listener<TEventArgs> listener = new Listener<TEventArgs>(source, handler);
            this.ProtectedAddListener(source, listener);
            listeners.Add(listener);
            // Dead listeners are pruned only on add and remove calls, so the list can hold dead
            // entries between calls.
            listeners.RemoveAll(o => !o.IsAlive());
        }

        /// <summary>
        /// Remove an event listener.
        /// </summary>
        public void RemoveHandler(object source, EventHandler<TEventArgs> handler)
        {
            // Removes only the first match; a handler added twice for one source needs two
            // removals.
            var listener = this.listeners.FirstOrDefault(o => o.Matches(source, handler));
            if (listener != null)
            {
                // Detaching from the framework list happens before dropping it here, so the
                // framework is not left holding a listener this list no longer knows.
                this.ProtectedRemoveListener(source, listener);
                listeners.Remove(listener);
            }

            listeners.RemoveAll(o => !o.IsAlive());
        }

        /// <summary>
        /// Get current manager for the specified event name.
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="sourceType">Source type</param>
        /// <returns>Event manager</returns>
        public static WeakEventManager<TEventArgs> GetCurrentManager(string eventName, Type sourceType)
        {
            // Key is name plus type name with no separator, so distinct name/type pairs whose
            // strings concatenate alike would share one manager.
            var key = eventName + sourceType.FullName;
            WeakEventManager<TEventArgs> result;
            // The check and the store are separate steps, so two threads can each create a manager
            // and the last store wins.
            if (!managers.TryGetValue(key, out result))
            {
                managers[key] = result = new WeakEventManager<TEventArgs>(eventName, sourceType);
            }
            return result;
        }

        /// <summary>
        /// Add an event handler.
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="sourceType">Source type</param>
        /// <param name="eventName">Event name</param>
        /// <param name="handler">Event handler</param>
        public static void AddHandler(object source, Type sourceType, string eventName, EventHandler<TEventArgs> handler)
        {
            GetCurrentManager(eventName, sourceType).AddHandler(source, handler);
        }

        /// <summary>
        /// Remove an event handler.
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="sourceType">Source type</param>
        /// <param name="eventName">Event name</param>
        /// <param name="handler">Event handler</param>
        public static void RemoveHandler(object source, Type sourceType, string eventName, EventHandler<TEventArgs> handler)
        {
            GetCurrentManager(eventName, sourceType).RemoveHandler(source, handler);
        }

        protected override void StartListening(object source)
        {
            this._eventInfo.AddEventHandler(source, this._handler);
        }

        protected override void StopListening(object source)
        {
            // When no current input method exists, detaching from an InputMethod source is
            // skipped.
            if (source is InputMethod && InputMethod.Current == null)
            {
                return;
            }

            this._eventInfo.RemoveEventHandler(source, this._handler);
        }

        /// <summary>
        /// Event listener.
        /// </summary>
        internal class Listener : IWeakEventListener
        {
            /// <summary>
            /// For null target to static
            /// </summary>
            // ReSharper disable once InconsistentNaming
            private static readonly object StaticObject = new object();

            /// <summary>
            /// Both references are weak, so neither the target nor the handler's target is kept
            /// alive by this listener; _handlerKeeper keeps the delegate as long as its target.
            /// </summary>
            private WeakReference _target;
            private WeakReference _handler;
            private readonly ConditionalWeakTable<object, Delegate> _handlerKeeper = new ConditionalWeakTable<object, Delegate>();

            /// <summary>
            /// Listening target object.
            /// </summary>
            public object Target
            {
                get
                {
                    return _target?.Target;
                }
            }

            /// <summary>
            /// Listening delegate handler.
            /// </summary>
            public Delegate Handler
            {
                get
                {
                    if (this._handler == null)
                    {
                        return null;
                    }

                    return (Delegate)this._handler.Target;
                }
            }

            /// <summary>
            /// Does have delegate handler.
            /// </summary>
            public bool HasHandler => this._handler != null;

            /// <summary>
            /// Initialize a new instance of <see cref="Listener"/>.
            /// </summary>
            /// <param name="target">Event target</param>
            /// <param name="handler">Delegate handler</param>
            public Listener(object target, Delegate handler)
            {
                // A null target (a static event source) is replaced by a shared placeholder so
                // IsAlive stays true for it.
                _target = new WeakReference(target ?? StaticObject);
                _handler = new WeakReference(handler);
                _handlerKeeper.Add(handler?.Target ?? StaticObject, handler);
            }

            /// <summary>
            /// Does the specified target and handler match.
            /// </summary>
            public bool Matches(object target, Delegate handler)
            {
                // Null matches the placeholder used for static sources; otherwise targets compare
                // by reference.
                if (target == Target || (target == null && Target == StaticObject))
                {
                    return object.Equals(handler, Handler);
                }
                return false;
            }

            /// <inheritdoc />
            public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs args)
            {
                var target = Target;
                if (target != null)
                {
                    if (this.HasHandler)
                    {
                        // Only handlers that are exactly EventHandler<EventArgs> are called; other
                        // delegate types are silently skipped.
                        EventHandler<EventArgs> handler = this.Handler as EventHandler<EventArgs>;
                        if (handler != null)
                        {
                            handler(sender, args);
                        }
                    }
                }
                // Always reports the event as handled, even when the target or handler has been
                // collected.
                return true;
            }

            /// <summary>
            /// Is it alive.
            /// </summary>
            /// <returns></returns>
            public bool IsAlive()
            {
                // The listener is dead once either the target or the handler delegate has been
                // collected.
                return _target.IsAlive && _handler.IsAlive;
            }
        }

        /// <summary>
        /// <see cref="Listener"/>.
        /// </summary>
        /// <typeparam name="T1">T1</typeparam>
        internal class Listener<T1> : Listener where T1 : EventArgs
        {
            /// <summary>
            /// Initialize a new instance of <see cref="Listener"/>.
            /// </summary>
            /// <param name="target">Event target</param>
            /// <param name="handler">Delegate handler</param>
            public Listener(object target, Delegate handler) : base(target, handler)
            {
            }

            /// <summary>
            /// Casts args to T1; the manager is keyed by TEventArgs, so args of another type would
            /// throw InvalidCastException.
            /// </summary>
            public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs args)
            {
                var target = Target;
                if (target != null)
                {
                    if (this.HasHandler)
                    {
                        EventHandler<T1> handler = this.Handler as EventHandler<T1>;
                        if (handler != null)
                        {
                            handler(sender, (T1)args);
                        }
                    }
                }
                return true;
            }
        }
    }
}
