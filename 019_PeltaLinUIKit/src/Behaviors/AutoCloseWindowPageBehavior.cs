/*
 * Counts down from Seconds once per second after the WindowPage loads, and closes its window when
 * the count reaches zero. RunCloseWindowTimer replaces any running DispatcherTimer and seeds the
 * read-only CountdownTime from Seconds. Each tick decrements the count. CloseTimer stops and
 * releases the timer and resets the count, both after closing and when the page unloads. Each
 * Loaded event restarts the countdown.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    public class AutoCloseWindowPageBehavior : FrameworkElementBehavior<WindowPage>
    {
        /// <summary>
        /// CountdownTime is registered read-only, so bindings can show the remaining seconds while
        /// only this class can write it through the key.
        /// </summary>
        private static readonly DependencyPropertyKey CountdownTimePropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(CountdownTime),
                                                typeof(int),
                                                typeof(AutoCloseWindowPageBehavior),
                                                new PropertyMetadata(0));

        private static readonly DependencyProperty CountdownTimeProperty = CountdownTimePropertyKey.DependencyProperty;

        public AutoCloseWindowPageBehavior()
        {
        }

        public int CountdownTime
        {
            get => (int) GetValue(CountdownTimeProperty);
            private set => SetValue(CountdownTimePropertyKey, value);
        }

        DispatcherTimer _timer;
        private TimeSpan _time;

        /// <summary>
        /// Negative values are clamped to zero, and the stored TimeSpan is read back as whole
        /// seconds, so setting 5 yields 5.
        /// </summary>
        public int Seconds
        {
            get
            {
                return (int) _time.TotalSeconds;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                _time = TimeSpan.FromSeconds(value);
            }
        }
        protected override void OnAttached()
        {
            base.OnAttached();
            // An already loaded page starts counting now. Both branches still remove and then add
            // the Loaded handler, so it is subscribed once and a later reload restarts the
            // countdown.
            if (AssociatedObject.IsLoaded)
            {
                RunCloseWindowTimer();
                AssociatedObject.Loaded -= WindowPageLoadedHandler;
                AssociatedObject.Loaded += WindowPageLoadedHandler;
            }
            else
            {
                AssociatedObject.Loaded -= WindowPageLoadedHandler;
                AssociatedObject.Loaded += WindowPageLoadedHandler;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= WindowPageLoadedHandler;
        }

        protected override void OnFrameworkElementUnloaded()
        {
            CloseTimer();
        }

        /// <summary>
        /// 执行加载后的逻辑
        /// </summary>
        private void WindowPageLoadedHandler(object sender, RoutedEventArgs e)
        {
            RunCloseWindowTimer();
        }

        private void RunCloseWindowTimer()
        {
            CloseTimer();
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1.0);
            _timer.Tick    += TimerTickHandler;
            // The first tick comes one second after Start, so Seconds = 3 closes the window on the
            // third tick. Seconds = 0 closes it on the first tick, since 0 - 1 is not above zero.
            CountdownTime  =  Seconds;
            _timer.Start();
        }

        private void TimerTickHandler(object sender, EventArgs e)
        {
            CountdownTime--;
            if (CountdownTime <= 0)
            {
                CountdownTime = 0;
                try
                {
                    AssociatedObject.CloseWindow();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    CloseTimer();
                }
            }
        }
        private void CloseTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= TimerTickHandler;
                _timer = null;
            }
            CountdownTime = 0;
        }
    }
}
