/*
 * Closes the hosting window after a countdown of Seconds. When the attached element is loaded, or
 * immediately if it already is, the behavior finds its Window: either the element itself or one
 * found by FindParent. It then subscribes to Closed and starts a one-second DispatcherTimer. Each
 * tick decrements the read-only CountdownTime, which bindings can show; at zero the window is
 * closed and the timer torn down. Closing the window another way, or detaching, also tears down
 * the timer and resets CountdownTime to 0.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// Window自动关闭行为
    /// </summary>
    public class AutoCloseWindowBehavior :
        FrameworkElementBehavior<FrameworkElement>, IBehaviorCreator
    {
        /// <summary>
        /// Registered read-only, so bindings can read the countdown but only this class can write
        /// it, through the key.
        /// </summary>
        private static readonly DependencyPropertyKey CountdownTimePropertyKey =
            DependencyProperty.RegisterReadOnly("CountdownTime", typeof(int),
            typeof(AutoCloseWindowBehavior), new PropertyMetadata(0));
        
        private static readonly DependencyProperty CountdownTimeProperty =
            CountdownTimePropertyKey.DependencyProperty;

        private DispatcherTimer _timer;  //窗体应用倒计时计时器
        private Window _window;
        /// <summary>
        /// Holds the configured duration; Seconds converts to and from it.
        /// </summary>
        private TimeSpan _time;

        public AutoCloseWindowBehavior()
        {
        }

        /// <summary>
        /// 倒计时剩余时间
        /// </summary>
        public int CountdownTime
        {
            get { return (int)GetValue(CountdownTimeProperty); }
            private set { SetValue(CountdownTimePropertyKey, value); }
        }

        /// <summary>
        /// 窗口保留时长，单位秒
        /// </summary>
        public int Seconds
        {
            // Truncates to whole seconds. Because the setter only takes an int, reading returns
            // the value that was stored.
            get { return (int)_time.TotalSeconds; }
            set
            {
                // Negative input is clamped, so Seconds = -5 stores zero and the window closes on
                // the first tick.
                if (value < 0)
                { value = 0; }
                _time = TimeSpan.FromSeconds(value);
            }
        }


        #region Override

        protected override void OnAttached()
        {
            base.OnAttached();
            // An element that is already loaded will not raise Loaded again, so the handler is
            // called directly; it ignores its null arguments.
            if (AssociatedObject.IsLoaded)
            {
                WindowLoadedHandler(null, null);
            }
            else
            {
                AssociatedObject.Loaded -= WindowLoadedHandler;
                AssociatedObject.Loaded += WindowLoadedHandler;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // The timer is torn down before unsubscribing, so no tick can close the window after
            // detach.
            CloseTimer();
            AssociatedObject.Loaded -= WindowLoadedHandler;
            if (_window != null)
            {
                // Removes the Closed subscription so the window holds no reference to this
                // behavior after detach.
                _window.Closed -= WindowClosedHandler;
                _window = null;
            }
        }

        #endregion


        #region RoutedEventHandler

        /// <summary>
        /// RoutedEventHandler加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            // For a non-Window element, the Window found here is used only for the Closed
            // subscription. CloseWindow looks the window up again with Window.GetWindow.
            if (AssociatedObject is Window)
            {
                _window = AssociatedObject as Window;
            }
            else
            {
                _window = AssociatedObject.FindParent<Window>();
            }
            if (_window != null)
            {
                // Remove-then-add keeps one Closed subscription when Loaded fires more than once.
                // Each such load also restarts the countdown from Seconds.
                _window.Closed -= WindowClosedHandler;
                _window.Closed += WindowClosedHandler;
                // Skipped when no window is found, so the countdown never starts and CountdownTime
                // stays 0.
                RunCloseWindowTimer();
            }
        }

        private void WindowClosedHandler(object sender, EventArgs e)
        {
            CloseTimer();
        }

        #endregion

        private void RunCloseWindowTimer()
        {
            // Tears down any earlier timer first, so a restart never leaves two timers counting
            // down.
            CloseTimer();
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += TimerTickHandler;
            // Example: with Seconds = 3, CountdownTime starts at 3. Ticks bring it to 2, 1 and 0,
            // so the window closes on the third tick, about three seconds after start.
            CountdownTime = Seconds;
            _timer.Start();
        }

        private void TimerTickHandler(object sender, EventArgs e)
        {
            CountdownTime--;
            // Using <= means a starting value of 0 goes to -1 on the first tick, is reset to 0,
            // and still closes the window.
            if (CountdownTime <= 0)
            {
                CountdownTime = 0;
                try
                {
                    //关闭窗口
                    CloseWindow();
                }
                catch (Exception ex)
                { throw ex; }
                finally
                {
                    // Runs whether Close succeeds or throws, so a failing close is not retried
                    // every second. Closing also raises Closed, which may already have cleared the
                    // timer; in that case this call only resets CountdownTime.
                    CloseTimer();
                }
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWindow()
        {
            if (AssociatedObject is Window)
            {
                (AssociatedObject as Window).Close();
            }
            else
            {
                // GetWindow needs the element in a visual tree, so an unloaded element is left
                // alone and nothing is closed.
                if (AssociatedObject.IsLoaded)
                {
                    var _window = Window.GetWindow(AssociatedObject);
                    _window?.Close();
                }
            }
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        private void CloseTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= TimerTickHandler;
                _timer = null;
            }
            // Reset even when no timer existed, so a bound display reads 0 after detach or close.
            CountdownTime = 0;
        }

        #region IBehaviorCreator

        /// <summary>
        /// 创建行为
        /// </summary>
        /// <returns></returns>
        public Behavior Create()
        {
            // Copies only Seconds. The new instance starts with no timer, no window reference and
            // a countdown of 0.
            AutoCloseWindowBehavior copy = new AutoCloseWindowBehavior();
            copy.Seconds = this.Seconds;
            return copy;
        }

        #endregion
    }
}
