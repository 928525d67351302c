/*
 * Shows a 120-second countdown while the bound IsProcessing property is true. Setting it to true
 * starts a one-second DispatcherTimer, unless one is already running. Setting it to false, or the
 * count reaching zero, stops the timer and discards it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// WaitingPaymentView.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingPaymentView : UserControl
    {
        /// <summary>
        /// Defaults to false. Each change goes to the callback, which starts the countdown on true
        /// and stops it on false.
        /// </summary>
        public static readonly DependencyProperty IsProcessingProperty =
            DependencyProperty.Register("IsProcessing", typeof(bool), typeof(WaitingPaymentView),
                new PropertyMetadata(false, new PropertyChangedCallback(IsProcessingPropertyChangedCallback)));

        private DispatcherTimer _timer = null;
        private int _countdown = 120;

        public WaitingPaymentView()
        {
            InitializeComponent();
        }

        public bool IsProcessing
        {
            get { return (bool)GetValue(IsProcessingProperty); }
            set { SetValue(IsProcessingProperty, value); }
        }

        private static void IsProcessingPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WaitingPaymentView view = d as WaitingPaymentView;
            if (view != null)
            {
                if ((bool)e.NewValue)
                {
                    view.Run();
                }
                else
                {
                    view.Stop();
                }
            }
        }

        private void Run()
        {
            // An existing timer means a countdown is already running, so a repeated true does not
            // restart it.
            if (_timer != null)
            {
                return;
            }

            _countdown = 120;
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick -= new EventHandler(TimerTickHandler);
            _timer.Tick += new EventHandler(TimerTickHandler);
            _timer.Start();

            CountdownTxt.Text = _countdown.ToString();
        }

        private void TimerTickHandler(object sender, EventArgs e)
        {
            // The text is shown before the decrement. Run shows 120 and the first tick shows 120
            // again. The 120th tick shows 1, the count drops to 0 and the countdown stops.
            CountdownTxt.Text = _countdown.ToString();

            _countdown--;

            if (_countdown <= 0)
            {
                Stop();
            }
        }

        private void Stop()
        {
            // Stopping resets the count and nulls the timer, so the next Run builds a new timer.
            // With no timer, _timer simply stays null.
            if (_timer != null)
            {
                _timer.Tick -= new EventHandler(TimerTickHandler);
                _countdown = 120;
                _timer.Stop();
            }
            _timer = null;
        }
    }
}
