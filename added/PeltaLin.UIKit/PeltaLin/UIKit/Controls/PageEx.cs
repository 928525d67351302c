using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Page that passes its Loaded and Unloaded events to the overridable OnPageLoaded and
    /// OnPageUnloaded.
    /// </summary>
    public class PageEx : Page
    {
        public PageEx()
        {
            Loaded += PageExLoaded;
            Unloaded += PageExUnloaded;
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
