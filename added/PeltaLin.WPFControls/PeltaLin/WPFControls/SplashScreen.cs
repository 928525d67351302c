using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// A splash window for an application's start (PosTouch's PeltalinSplashScreen): the background image a
    /// subclass gives (GetResourceStream) with its Text below it, read again while the window is shown so a
    /// subclass may take it from its start checks. Show(topMost) opens it without blocking; Close(fadeOut)
    /// closes it after the given time.
    /// </summary>
    public abstract class SplashScreen
    {
        private Window window;
        private TextBlock textBlock;
        private DispatcherTimer textTimer;

        public virtual string Text { get; set; }

        /// <summary>
        /// The background image (a PNG of the application's resources); null shows the text alone.
        /// </summary>
        protected abstract UnmanagedMemoryStream GetResourceStream();

        protected Dispatcher Dispatcher
        {
            get { return window != null ? window.Dispatcher : Dispatcher.CurrentDispatcher; }
        }

        public void Show(bool topMost)
        {
            if (window != null) return;
            var grid = new Grid();
            var stream = GetResourceStream();
            if (stream != null)
            {
                var image = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                grid.Children.Add(new Image { Source = image, Stretch = Stretch.None });
            }
            textBlock = new TextBlock
            {
                Text = Text,
                Margin = new Thickness(16),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Bottom
            };
            grid.Children.Add(textBlock);
            window = new Window
            {
                Content = grid,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = topMost
            };
            textTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            textTimer.Tick += (s, e) => textBlock.Text = Text;
            textTimer.Start();
            window.Show();
        }

        /// <summary>
        /// Closes the window once fadeOutDuration has passed (at once for zero or less).
        /// </summary>
        public void Close(TimeSpan fadeOutDuration)
        {
            var current = window;
            if (current == null) return;
            window = null;
            Action close = () =>
            {
                textTimer?.Stop();
                current.Close();
            };
            if (fadeOutDuration <= TimeSpan.Zero)
            {
                current.Dispatcher.BeginInvoke(close);
                return;
            }
            var timer = new DispatcherTimer(DispatcherPriority.Normal, current.Dispatcher) { Interval = fadeOutDuration };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                close();
            };
            timer.Start();
        }
    }
}
