using System.Windows;
using System.Windows.Navigation;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// UIKit's navigation window; reports its title bar height like WindowEx.
    /// </summary>
    public partial class NavigationWindowEx : NavigationWindow
    {
        public static readonly DependencyProperty TitleBarHeightProperty =
            DependencyProperty.Register("TitleBarHeight", typeof(double), typeof(NavigationWindowEx), new PropertyMetadata(0d));

        public double TitleBarHeight
        {
            get { return (double)GetValue(TitleBarHeightProperty); }
            set { SetValue(TitleBarHeightProperty, value); }
        }

        public static readonly DependencyProperty IsMaskEnabledProperty =
            DependencyProperty.Register("IsMaskEnabled", typeof(bool), typeof(NavigationWindowEx), new PropertyMetadata(false));

        /// <summary>
        /// Shows the mask over the window (as WindowEx.IsMaskEnabled), set by pages while a dialog is open over them.
        /// </summary>
        public bool IsMaskEnabled
        {
            get { return (bool)GetValue(IsMaskEnabledProperty); }
            set { SetValue(IsMaskEnabledProperty, value); }
        }
    }
}
