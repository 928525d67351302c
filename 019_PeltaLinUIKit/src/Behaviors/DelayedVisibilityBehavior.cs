/*
 * Switches an element to DelayedVisibility a set number of seconds after it first loads. On load,
 * the element is put in the opposite state: hidden when the target is Visible, visible otherwise.
 * A single DispatcherTimer then starts with DelaySeconds as its interval. The first tick applies
 * DelayedVisibility and stops the timer. Loading is handled only once, because the Loaded handler
 * unsubscribes itself.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 延迟设置可视性的行为。
    /// </summary>
    public class DelayedVisibilityBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        private int _delaySeconds;
        private bool _isEnabled = true;
        
        #region Overrides of Behavior

        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing the tick handler before adding it keeps one subscription if OnAttached runs
            // more than once on the same instance.
            _timer.Tick -= TimerTick;
            _timer.Tick += TimerTick;
            if (AssociatedObject.IsLoaded)
            {
                AssociatedObjectLoaded(AssociatedObject, null);
            }
            else
            {
                AssociatedObject.Loaded -= AssociatedObjectLoaded;
                AssociatedObject.Loaded += AssociatedObjectLoaded;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (_timer.IsEnabled)
            {
                _timer.Stop();
            }
            _timer.Tick -= TimerTick;
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
        }

        #endregion

        /// <summary>需要延迟设置为<see cref="System.Windows.FrameworkElement.Visibility"/>的<see cref="System.Windows.Visibility"/>。</summary>
        public Visibility DelayedVisibility { get;  set; } = Visibility.Visible;
        
        /// <summary>延迟秒数。</summary>
        public int DelaySeconds
        {
            get => _delaySeconds;
            set
            {
                if (value <= 0) throw new ArgumentOutOfRangeException();
                _delaySeconds = value;
            }
        }

        /// <summary>设置是否开启延迟效果。</summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => _isEnabled = value;
        }

        /// <summary>
        /// Stopping after the first tick means the visibility is applied once.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            AssociatedObject.Visibility = DelayedVisibility;
            _timer.Stop();
        }

        private DispatcherTimer _timer = new DispatcherTimer();

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }
            // With a Visible target, an element that starts Collapsed stays Collapsed until the
            // tick. Only an element that starts Visible is hidden first.
            if (DelayedVisibility == Visibility.Visible)
            {
                if (AssociatedObject.Visibility == Visibility.Visible)
                {
                    AssociatedObject.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                AssociatedObject.Visibility = Visibility.Visible;
            }
            // The interval is read at load time, so changing DelaySeconds after loading does not
            // affect this run.
            _timer.Interval = TimeSpan.FromSeconds(DelaySeconds);
            if (!_timer.IsEnabled)
            {
                _timer.Start();
            }
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
        }
    }
}
