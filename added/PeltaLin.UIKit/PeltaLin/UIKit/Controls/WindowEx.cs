using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// UIKit's window: carries its own Toast and LoadingView (shown in an overlay above the
    /// content), a mask flag, the title bar height, and an OnClosed hook for subclasses.
    /// </summary>
    public class WindowEx : Window, IWindow
    {
        private readonly Toast _toast = new Toast();
        private readonly LoadingView _loadingView = new LoadingView();
        private OverlayAdorner _overlay;

        public WindowEx()
        {
            WindowId = Guid.NewGuid().ToString();
            _toast.Presenter.Visibility = Visibility.Collapsed;
            _loadingView.Presenter.Visibility = Visibility.Collapsed;
            Loaded += (s, e) => AttachOverlay();
            Loaded += (s, e) => PlaceInScreen();
            Loaded += (s, e) => OnLoaded();
            Loaded += (s, e) => AddWindowShortcutKeys();
        }

        /// <summary>
        /// Runs each time the window is loaded, before its shortcut keys are configured.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// The keys the window handles, asked when it loads (after OnLoaded); none by default.
        /// </summary>
        protected virtual IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>();
        }

        private void AddWindowShortcutKeys()
        {
            var keys = ConfigureWindowShortcutKeys();
            if (keys == null)
                return;
            foreach (var key in keys)
            {
                this.AddShortcutKeyPreview(key);
            }
        }

        /// <summary>
        /// The screen the window opens on; Defualt leaves placement to WindowStartupLocation.
        /// </summary>
        public WindowInScreen InScreen { get; set; }

        private void PlaceInScreen()
        {
            switch (InScreen)
            {
                case WindowInScreen.BottomRightOfPrimaryScreen:
                    this.SetBottomRightOfPrimaryScreen(ActualWidth, ActualHeight);
                    break;
                case WindowInScreen.PrimaryScreen:
                    if (WindowStartupLocation == WindowStartupLocation.CenterScreen)
                    {
                        this.SetCenterScreenOfPrimaryScreen(ActualWidth, ActualHeight);
                    }
                    break;
                case WindowInScreen.SecondScreen:
                    if (WindowStartupLocation == WindowStartupLocation.CenterScreen)
                    {
                        this.SetCenterScreenOfSecondScreen(ActualWidth, ActualHeight);
                    }
                    break;
            }
        }

        public Toast Toast => _toast;

        public LoadingView LoadingView => _loadingView;

        public IntPtr Handle => this.GetHandle();

        public string WindowId { get; private set; }

        public bool IsClosed { get; private set; }

        /// <summary>
        /// The result the window reports to the code that showed it (beyond WPF's bool? DialogResult).
        /// </summary>
        public MessageBoxResult DialogResultEx { get; set; }

        public static readonly DependencyProperty IsMaskEnabledProperty =
            DependencyProperty.Register("IsMaskEnabled", typeof(bool), typeof(WindowEx), new PropertyMetadata(false));

        public bool IsMaskEnabled
        {
            get { return (bool)GetValue(IsMaskEnabledProperty); }
            set { SetValue(IsMaskEnabledProperty, value); }
        }

        public static readonly DependencyProperty MaskBrushProperty =
            DependencyProperty.Register("MaskBrush", typeof(Brush), typeof(WindowEx), new PropertyMetadata(null));

        public Brush MaskBrush
        {
            get { return (Brush)GetValue(MaskBrushProperty); }
            set { SetValue(MaskBrushProperty, value); }
        }

        public static readonly DependencyProperty TitleResIdProperty =
            DependencyProperty.Register("TitleResId", typeof(string), typeof(WindowEx),
                new PropertyMetadata(null, (d, e) =>
                {
                    if (e.NewValue is string resId && resId.Length > 0)
                    {
                        ((WindowEx)d).Title = new PeltaLin.UIKit.MarkupExtensions.LocalizeExtension(resId).ProvideValue(null) as string;
                    }
                }));

        /// <summary>
        /// Resource key of the title: setting it sets Title to its translation (or the key itself).
        /// </summary>
        public string TitleResId
        {
            get { return (string)GetValue(TitleResIdProperty); }
            set { SetValue(TitleResIdProperty, value); }
        }

        public static readonly DependencyProperty TitleBarContentProperty =
            DependencyProperty.Register("TitleBarContent", typeof(object), typeof(WindowEx), new PropertyMetadata(null));

        /// <summary>
        /// Extra content the window's title bar shows.
        /// </summary>
        public object TitleBarContent
        {
            get { return GetValue(TitleBarContentProperty); }
            set { SetValue(TitleBarContentProperty, value); }
        }

        public static readonly DependencyProperty TitleBarHeightProperty =
            DependencyProperty.Register("TitleBarHeight", typeof(double), typeof(WindowEx), new PropertyMetadata(0d));

        public double TitleBarHeight
        {
            get { return (double)GetValue(TitleBarHeightProperty); }
            set { SetValue(TitleBarHeightProperty, value); }
        }

        protected override void OnClosed(EventArgs e)
        {
            IsClosed = true;
            base.OnClosed(e);
            OnClosed();
        }

        /// <summary>
        /// Runs after the window has closed.
        /// </summary>
        protected virtual void OnClosed()
        {
        }

        private void AttachOverlay()
        {
            if (_overlay == null)
            {
                _overlay = OverlayAdorner.Attach(Content as UIElement, _toast.Presenter, _loadingView.Presenter);
            }
        }
    }
}
