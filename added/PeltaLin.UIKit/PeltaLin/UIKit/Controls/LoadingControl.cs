/*
 * Shows a description while busy and counts CountDown down by one each second with a dispatcher
 * timer that runs only while IsProcessing is true and CountDown is above zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Busy indicator with a description; a CountDown above zero counts down once a second while
    /// IsProcessing is set.
    /// </summary>
    public class LoadingControl : Control
    {
        /// <summary>
        /// Ticks on the dispatcher thread, so the Tick handler can change CountDown directly.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public LoadingControl()
        {
            _timer.Tick += (s, e) =>
            {
                // From 3 the ticks give 2, 1 and 0, and the timer stops on the tick that reaches
                // 0.
                if (CountDown > 0)
                    CountDown--;
                if (CountDown <= 0)
                    _timer.Stop();
            };
        }

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(LoadingControl), new PropertyMetadata(string.Empty));

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly DependencyProperty CountDownProperty =
            DependencyProperty.Register("CountDown", typeof(int), typeof(LoadingControl), new PropertyMetadata(0));

        public int CountDown
        {
            get { return (int)GetValue(CountDownProperty); }
            set { SetValue(CountDownProperty, value); }
        }

        public static readonly DependencyProperty IsProcessingProperty =
            DependencyProperty.Register("IsProcessing", typeof(bool), typeof(LoadingControl),
                new PropertyMetadata(false, (d, e) => ((LoadingControl)d).OnIsProcessingChanged((bool)e.NewValue)));

        public bool IsProcessing
        {
            get { return (bool)GetValue(IsProcessingProperty); }
            set { SetValue(IsProcessingProperty, value); }
        }

        private void OnIsProcessingChanged(bool isProcessing)
        {
            // Only a change of IsProcessing starts or stops the timer; turning it off keeps
            // CountDown at its current value, and a CountDown set later is counted only after
            // IsProcessing turns true again.
            if (isProcessing && CountDown > 0)
                _timer.Start();
            else
                _timer.Stop();
        }
    }
}
