using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Page that passes its Loaded and Unloaded events to the overridable OnPageLoaded and
    /// OnPageUnloaded, carries the title bar height it wants from its window (NaN: none) and its own
    /// LoadingView (shown over its content, as UserControlEx and WindowPage do; the payment pages show
    /// "paying" on it).
    /// </summary>
    public class PageEx : Page
    {
        private readonly LoadingView _loadingView = new LoadingView();
        private OverlayAdorner _overlay;

        public PageEx()
        {
            _loadingView.Presenter.Visibility = Visibility.Collapsed;
            Loaded += PageExLoaded;
            Unloaded += PageExUnloaded;
        }

        public static readonly DependencyProperty TitleBarHeightProperty =
            DependencyProperty.Register("TitleBarHeight", typeof(double), typeof(PageEx), new PropertyMetadata(double.NaN));

        public double TitleBarHeight
        {
            get { return (double)GetValue(TitleBarHeightProperty); }
            set { SetValue(TitleBarHeightProperty, value); }
        }

        /// <summary>
        /// Loading view shown over the page's content.
        /// </summary>
        public LoadingView LoadingView => _loadingView;

        private void PageExLoaded(object sender, RoutedEventArgs e)
        {
            if (_overlay == null)
            {
                _overlay = OverlayAdorner.Attach(Content as UIElement, _loadingView.Presenter);
            }
            OnPageLoaded();
        }

        private void PageExUnloaded(object sender, RoutedEventArgs e)
        {
            OnPageUnloaded();
        }

        protected virtual void OnPageLoaded()
        {
        }

        protected virtual void OnPageUnloaded()
        {
        }
    }
}
