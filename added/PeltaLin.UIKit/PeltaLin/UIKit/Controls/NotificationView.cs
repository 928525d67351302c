/*
 * Control that shows one Notification as a card. Its two routed commands, bound in the
 * constructor, let the template select an option or close the card. Close stops any auto-close
 * timer and runs CloseCallback at most once, and that callback is how the owning layout removes
 * the card. The auto-close timer starts when the card is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Card that shows one Notification. Choosing an option runs its handler and closes the card;
    /// an AutoCloseInterval closes it after that time.
    /// </summary>
    public class NotificationView : Control
    {
        /// <summary>
        /// The template passes the chosen Notification.OptionInfo as the command parameter; any
        /// other parameter becomes null, so the card just closes.
        /// </summary>
        public static readonly RoutedCommand SelectOptionCommand = new RoutedCommand("SelectOption", typeof(NotificationView));
        public static readonly RoutedCommand CloseCommand = new RoutedCommand("Close", typeof(NotificationView));

        private DispatcherTimer _autoCloseTimer;

        public NotificationView()
        {
            CommandBindings.Add(new CommandBinding(SelectOptionCommand, (s, e) => SelectOption(e.Parameter as Notification.OptionInfo)));
            CommandBindings.Add(new CommandBinding(CloseCommand, (s, e) => Close()));
            Loaded += (s, e) => StartAutoClose();
        }

        public static readonly DependencyProperty NotificationProperty =
            DependencyProperty.Register("Notification", typeof(Notification), typeof(NotificationView), new PropertyMetadata(null));

        public Notification Notification
        {
            get { return (Notification)GetValue(NotificationProperty); }
            set { SetValue(NotificationProperty, value); }
        }

        public static readonly DependencyProperty OffsetXProperty =
            DependencyProperty.Register("OffsetX", typeof(double), typeof(NotificationView), new PropertyMetadata(0d));

        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set { SetValue(OffsetXProperty, value); }
        }

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register("OffsetY", typeof(double), typeof(NotificationView), new PropertyMetadata(0d));

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        /// <summary>
        /// Set by the layout; called once when the card closes.
        /// </summary>
        public Action<NotificationView> CloseCallback { get; set; }

        /// <summary>
        /// A null option or handler runs nothing, and the card still closes.
        /// </summary>
        public void SelectOption(Notification.OptionInfo option)
        {
            try
            {
                option?.DoHandler?.Invoke();
            }
            finally
            {
                // This is in finally, so the card closes even if the handler throws; the exception
                // still propagates.
                Close();
            }
        }

        public void Close()
        {
            if (_autoCloseTimer != null)
            {
                _autoCloseTimer.Stop();
                _autoCloseTimer = null;
            }
            // The callback is taken and cleared before it runs. An option click and a timer tick
            // can then close the card only once.
            var callback = CloseCallback;
            CloseCallback = null;
            callback?.Invoke(this);
        }

        private void StartAutoClose()
        {
            var interval = Notification?.AutoCloseInterval;
            // A missing, zero or negative interval means no auto-close, and an already running
            // timer is not replaced when the card loads again. For example, an interval of
            // 00:00:05 closes the card five seconds after it loads.
            if (interval == null || interval.Value <= TimeSpan.Zero || _autoCloseTimer != null)
                return;
            _autoCloseTimer = new DispatcherTimer { Interval = interval.Value };
            // The tick calls Close, which stops the timer and drops it, so the timer fires at most
            // once.
            _autoCloseTimer.Tick += (s, e) => Close();
            _autoCloseTimer.Start();
        }
    }
}
