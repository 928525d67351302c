/*
 * Keeps keyboard focus on the attached element. Focus is taken when the element loads, when the
 * behavior attaches while IsEnabled is true, when IsEnabled turns true, and on each tick of a
 * two-second DispatcherTimer. The timer runs only while IsEnabled is true: turning it off stops
 * the timer at once, and a tick that finds it off also stops it. Every path ends in Focus, which
 * moves focus only when the element is loaded, visible and enabled and does not already hold it.
 * OnDetaching stops the timer and removes both handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 总是获得键盘焦点
    /// </summary>
    public class AlwaysGetKeyboardFocusBehavior :
        FrameworkElementBehavior<FrameworkElement>
    {
        /// <summary>
        /// Created once per behavior instance and reused across attach and detach. Its Tick handler
        /// is hooked in OnAttached and unhooked in OnDetaching.
        /// </summary>
        private DispatcherTimer _timer;  //键盘总是获得焦点计时器
        public AlwaysGetKeyboardFocusBehavior()
        {
            //每2s检查一次焦点
            _timer = new DispatcherTimer();
            // The interval bounds how long focus can stay elsewhere. If focus is taken right after
            // a tick, it comes back within about two seconds.
            _timer.Interval = TimeSpan.FromSeconds(2);
        }

        #region DependencyProperty

        /// <summary>
        /// 是否开启总是获得焦点
        /// </summary>
        public bool IsEnabled
        {
            // The default is true, so a behavior declared without setting IsEnabled starts
            // refocusing as soon as it attaches.
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// 定义依赖属性IsEnabled
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(AlwaysGetKeyboardFocusBehavior),
                new PropertyMetadata(true, IsEnabledPropertyChangedCallback));

        /// <summary>
        /// This can run before OnAttached when IsEnabled is set in markup. The timer may then start
        /// with no Tick handler, and Focus returns early on a null AssociatedObject; OnAttached
        /// later hooks the handler to the running timer.
        /// </summary>
        private static void IsEnabledPropertyChangedCallback(DependencyObject d, 
            DependencyPropertyChangedEventArgs e)
        {
            var b = d as AlwaysGetKeyboardFocusBehavior;
            if (b != null)
            {
                if ((bool)e.NewValue)
                {
                    // Only a stopped timer is started. The immediate Focus call covers the wait
                    // until the first tick.
                    if (!b._timer.IsEnabled) { b._timer.Start(); }
                    b.Focus();
                }
                else
                {
                    if (b._timer.IsEnabled) { b._timer.Stop(); }
                }
            }
        }

        #endregion

        #region Override

        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing before adding keeps a single subscription if OnAttached runs more than once
            // on the same instance, so Focus is not called twice per tick.
            _timer.Tick -= TimerTick;
            _timer.Tick += TimerTick;
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Loaded += AssociatedObjectLoaded;

            //改变的时候相应的变化
            if (IsEnabled) //当绑定为Enabled时
            {
                // Repeats the on/off handling of the change callback, because that callback does
                // not fire for the default value true.
                if (!_timer.IsEnabled) { _timer.Start(); }
                Focus();
            }
            else
            {
                if (_timer.IsEnabled) { _timer.Stop(); }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            // Stopping keeps the timer from ticking after detach. Removing the handler leaves the
            // reused timer with no reference to this handler.
            _timer.Stop();
            _timer.Tick -= TimerTick;
        }

        #endregion

        #region RoutedEventHandler

        /// <summary>
        /// 控件加载事件，此时获得键盘焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // Covers elements that attach before they are in the tree, where the Focus call in
            // OnAttached did nothing because IsLoaded was false.
            Focus();
        }

        /// <summary>
        /// 计时器Tick事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerTick(object sender, EventArgs e)
        {
            // Stops the timer from inside the tick when IsEnabled is false, so the loop ends even
            // if the change callback did not stop it.
            if (IsEnabled)
            {
                Focus();
            }
            else { _timer.Stop(); } //取消计时
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 控件获得键盘焦点
        /// </summary>
        private void Focus()
        {
            //判空
            if (AssociatedObject != null &&
                //元素是否可见
                AssociatedObject.IsLoaded &&
                AssociatedObject.IsVisible &&
                AssociatedObject.IsEnabled)
            {
                // Skips Keyboard.Focus when the element already holds keyboard focus, so the
                // periodic check makes no redundant call.
                if(Keyboard.FocusedElement != AssociatedObject)
                {
                    //键盘聚焦到AssociatedObject
                    Keyboard.Focus(AssociatedObject);
                }
            }
        }

        #endregion
    }
}
