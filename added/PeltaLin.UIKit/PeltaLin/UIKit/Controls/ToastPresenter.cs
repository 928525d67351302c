/*
 * Content control that shows its content for a set time and then collapses it, shifted by a
 * translate transform built from OffsetX and OffsetY. Show first closes any toast still pending,
 * stores the close callback, makes itself visible and starts a DispatcherTimer whose tick calls
 * Close. Close stops and drops the timer, collapses the control, and runs the stored callback at
 * most once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Shows a toast's content for a given time, shifted by OffsetX/OffsetY, then hides it.
    /// </summary>
    public class ToastPresenter : ContentControl
    {
        private DispatcherTimer _timer;
        private Action _onClosed;

        public static readonly DependencyProperty OffsetXProperty =
            DependencyProperty.Register("OffsetX", typeof(double), typeof(ToastPresenter), new PropertyMetadata(0d, OnOffsetChanged));

        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set { SetValue(OffsetXProperty, value); }
        }

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register("OffsetY", typeof(double), typeof(ToastPresenter), new PropertyMetadata(0d, OnOffsetChanged));

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        private static void OnOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = (ToastPresenter)d;
            // Either offset rebuilds one transform from both values, replacing any RenderTransform
            // set elsewhere. For example, OffsetX 10 and OffsetY -20 move the content 10 right and
            // 20 up.
            presenter.RenderTransform = new TranslateTransform(presenter.OffsetX, presenter.OffsetY);
        }

        /// <summary>
        /// A second Show replaces the first: its close callback runs, and the new duration starts.
        /// </summary>
        public void Show(TimeSpan duration, Action onClosed = null)
        {
            // Ends the previous toast before its timer and callback fields are overwritten.
            Close();
            _onClosed = onClosed;
            Visibility = Visibility.Visible;
            _timer = new DispatcherTimer { Interval = duration };
            // Close stops and nulls the timer, so each toast ticks only once.
            _timer.Tick += (s, e) => Close();
            _timer.Start();
        }

        public void Close()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
            Visibility = Visibility.Collapsed;
            // Cleared before the call, so a Close made from inside the callback or a repeated
            // Close does not run it again.
            var onClosed = _onClosed;
            _onClosed = null;
            onClosed?.Invoke();
        }
    }
}
