using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Page that passes its Loaded and Unloaded events to the overridable OnPageLoaded and
    /// OnPageUnloaded, and carries the title bar height it wants from its window (NaN: none).
    /// </summary>
    public class PageEx : Page
    {
        public PageEx()
        {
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

        private void PageExLoaded(object sender, RoutedEventArgs e)
        {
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
