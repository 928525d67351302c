/*
 * Keeps a small FIFO cache of views built in advance, so that GetView can usually hand one out
 * without building it on demand. Preload fills the cache up to the cap. With a dispatcher it
 * builds one view per dispatcher operation at the configured priority, which lets other UI work
 * run in between. Without a dispatcher it fills the whole cache synchronously on the caller's
 * thread. Preload(TimeSpan) defers the fill through a DispatcherTimer that restarts on each call.
 * Suspend stops filling and the timer until Resume. GetView, Suspend and Resume marshal onto the
 * dispatcher thread when called from another thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WPF = System.Windows;
using System.Windows.Threading;

namespace PeltaLin.PaymentModule
{
    internal class PreloadingService
    {
        /// <summary>
        /// This is the cache cap used by the short constructor.
        /// </summary>
        private const int DefaultCacheCount = 2;

        /// <summary>
        /// The factory that builds views. When it is null, CreateView returns null, which ends any
        /// fill.
        /// </summary>
        private readonly Func<WPF.FrameworkElement> _createViewFunc;
        /// <summary>
        /// When this is null the service runs in synchronous mode: no marshaling, no timer, and
        /// fills happen in a single loop.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// The upper bound on queued views. It is at least 1 because of the clamp in the
        /// constructor.
        /// </summary>
        private readonly int _maxCacheCount;
        private readonly DispatcherPriority _priority;
        /// <summary>
        /// Views ready to hand out. GetView removes the oldest first.
        /// </summary>
        private readonly Queue<WPF.FrameworkElement> _queue = new Queue<WPF.FrameworkElement>();

        /// <summary>
        /// Created lazily by the first delayed Preload and reused afterwards, so only one timer
        /// exists per service.
        /// </summary>
        private DispatcherTimer _delayPreloadTimer;
        /// <summary>
        /// True while a chain of PreloadCore dispatcher operations is running. It stops a second
        /// chain from starting alongside the first.
        /// </summary>
        private bool _isPreloading;
        private bool _isSuspended;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreloadingService"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="createViewFunc">The create view func.</param>
        //******************************************************************
        public PreloadingService(Dispatcher dispatcher, Func<WPF.FrameworkElement> createViewFunc)
            : this(dispatcher, createViewFunc,DefaultCacheCount, DispatcherPriority.Background)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreloadingService"/> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="createViewFunc">The create view func.</param>
        /// <param name="maxCacheCount">The max cache count.</param>
        /// <param name="priority">The priority.</param>
        //******************************************************************
        public PreloadingService(
            Dispatcher dispatcher, Func<WPF.FrameworkElement> createViewFunc, int maxCacheCount, DispatcherPriority priority)
        {
            _dispatcher = dispatcher;
            _createViewFunc = createViewFunc;
            // Clamps the cap so the cache can hold at least one view. For example, a maxCacheCount
            // of 0 or -3 becomes 1.
            _maxCacheCount = Math.Max(1, maxCacheCount);
            _priority = priority;
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <returns>
        /// WPF.FrameworkElement.
        /// </returns>
        //******************************************************************
        public WPF.FrameworkElement GetView()
        {
            // Dispatcher.Invoke runs synchronously and returns object, so the result is cast back
            // to the view type.
            if (_dispatcher == null || _dispatcher.CheckAccess())
                return GetViewCore();
            else
                return _dispatcher.Invoke(new Func<WPF.FrameworkElement>(GetViewCore)) as WPF.FrameworkElement;
        }

        /// <summary>
        /// Suspends this instance.
        /// </summary>
        //******************************************************************
        public void Suspend()
        {
            if (_dispatcher==null || _dispatcher.CheckAccess())
                SuspendCore();
            else
                _dispatcher.Invoke(new Action(SuspendCore));
        }

       
        /// <summary>
        /// Resumes this instance.
        /// </summary>
        //******************************************************************
        public void Resume()
        {
            // Resume only clears the flag and does not restart filling, so a caller must call
            // Preload again to refill the cache.
            if (_dispatcher == null || _dispatcher.CheckAccess())
                _isSuspended = false;
            else
               _dispatcher.Invoke(new Action(() => _isSuspended = false));
        }

        /// <summary>
        /// Preloads this instance.
        /// </summary>
        //******************************************************************
        public void Preload()
        {
            // While suspended the call does nothing. Nothing is queued to run later.
            if (_isSuspended)
                return;

            if (_dispatcher == null)
            {

                // No dispatcher is available, so the cache is filled to its cap right away on the
                // calling thread.
                PreloadAllCore();
            }
            else
                _dispatcher.BeginInvoke(new Action(RequestPreloadCore), _priority);
        }

        /// <summary>
        /// Preloads the specified delay.
        /// </summary>
        /// <param name="delay">The delay.</param>
        //******************************************************************
        public void Preload(TimeSpan delay)
        {
            // A zero or negative delay, or having no dispatcher to host a timer, falls back to an
            // immediate Preload.
            if (delay <= TimeSpan.Zero || _dispatcher == null)
            {
                Preload();
                return;
            }

            // The timer setup runs on the dispatcher because a DispatcherTimer belongs to the
            // dispatcher that creates it. Suspension is checked again there because Suspend may
            // have run in the meantime.
            _dispatcher.BeginInvoke(new Action(() =>
            {
                if (_isSuspended) return;


                if (_delayPreloadTimer == null)
                {
                    _delayPreloadTimer = new DispatcherTimer(_priority);
                    _delayPreloadTimer.Tick += DelayPreloadTimerTick;
                }
                else
                    _delayPreloadTimer.Stop();


                _delayPreloadTimer.Interval = delay;
                _delayPreloadTimer.Start();
            }), _priority);
        }

        /// <summary>
        /// Handles the <see cref="E:DelayPreloadTimerTick" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        //******************************************************************
        private void DelayPreloadTimerTick(object sender, EventArgs e)
        {
            // Stopping the timer makes it one-shot; otherwise it would trigger Preload again on
            // every interval.
            _delayPreloadTimer.Stop();
            Preload();
        }

        /// <summary>
        /// Suspends the core.
        /// </summary>
        //******************************************************************
        private void SuspendCore()
        {
            _isSuspended = true;
            // Clearing this lets a Preload after Resume start a new chain. A PreloadCore operation
            // that is still pending sees the suspended flag and exits.
            _isPreloading = false;
            if (_delayPreloadTimer != null)
                _delayPreloadTimer.Stop();
        }

        /// <summary>
        /// Requests the preload core.
        /// </summary>
        //******************************************************************
        private void RequestPreloadCore()
        {
            // This is the single entry point for a dispatcher fill. It does nothing while
            // suspended, while a chain is already running, or when the cache is full.
            if (_isSuspended || _isPreloading || _queue.Count >= _maxCacheCount)
                return;


            _isPreloading = true;
            PreloadCore();
        }

        /// <summary>
        /// Gets the view core.
        /// </summary>
        /// <returns>
        /// WPF.FrameworkElement.
        /// </returns>
        //******************************************************************
        private WPF.FrameworkElement GetViewCore()
        {
            // An empty cache falls back to building a view synchronously, so GetView never waits
            // for preloading. Taking a view does not start a refill.
            if (_queue.Count > 0)
                return _queue.Dequeue();
            else
                return CreateView();
        }

        /// <summary>
        /// Preloads the core.
        /// </summary>
        //******************************************************************
        private void PreloadCore()
        {
            // A chain can stop partway. Each exit path clears _isPreloading; otherwise later
            // RequestPreloadCore calls would be rejected for good.
            if (_isSuspended)
            {
                _isPreloading = false;
                return;
            }


            if (_queue.Count >= _maxCacheCount)
            {
                _isPreloading = false;
                return;
            }


            // A null view from the factory ends the chain without queuing anything.
            var view = CreateView();
            if (view == null)
            {
                _isPreloading = false;
                return;
            }

            _queue.Enqueue(view);

            // The method reschedules itself for one view at a time. For example, with a cap of 2
            // and an empty cache, the first operation queues a view (count 1, below 2) and
            // schedules another. The second queues a view (count 2) and clears the flag.
            if (_dispatcher != null && _queue.Count < _maxCacheCount)
                _dispatcher.BeginInvoke(new Action(PreloadCore), _priority);
            else
                _isPreloading = false;
        }

        /// <summary>
        /// Preloads all core.
        /// </summary>
        //******************************************************************
        private void PreloadAllCore()
        {
            // The synchronous fill loops until the cap is reached, or stops early when the factory
            // yields no view.
            while (_queue.Count < _maxCacheCount)
            {
                var view = CreateView();
                if (view == null)
                    return;


                _queue.Enqueue(view);
            }
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>
        /// WPF.FrameworkElement.
        /// </returns>
        //******************************************************************
        private WPF.FrameworkElement CreateView()
        {
            // With no factory, null is returned. Callers treat that as the end of filling, and
            // GetView would then return null.
            if (_createViewFunc == null)
                return null;
            else
                return _createViewFunc.Invoke();
        }
    }
}
