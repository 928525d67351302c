using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Window showing a web page (the H5 message window) with the WPF browser control.
    /// </summary>
    public class WebViewWindow : Window
    {
        private readonly WebBrowser _browser = new WebBrowser();

        public WebViewWindow(WebPageInfo webPageInfo)
        {
            if (webPageInfo == null)
            {
                throw new ArgumentNullException(nameof(webPageInfo));
            }
            WebPageInfo = webPageInfo;
            Width = webPageInfo.ContentWidth > 0 ? webPageInfo.ContentWidth : 800;
            Height = webPageInfo.ContentHeight > 0 ? webPageInfo.ContentHeight : 600;
            ShowInTaskbar = false;
            Topmost = true;
            Content = _browser;
            _browser.Navigate(new Uri(webPageInfo.RequestURL, UriKind.RelativeOrAbsolute));
        }

        public WebPageInfo WebPageInfo { get; }

        /// <summary>
        /// Opens the page in a window that no other window owns; positions other than the corners
        /// centre it on the screen.
        /// </summary>
        public static WebViewWindow OpenBrowserWithoutOwner(WebPageInfo webPageInfo, IntPtr ownerHandle, PeltaLinWindowStartupLocation startupLocation)
        {
            var window = new WebViewWindow(webPageInfo);
            var workArea = SystemParameters.WorkArea;
            switch (startupLocation)
            {
                case PeltaLinWindowStartupLocation.BottomRightOfPrimaryScreen:
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    window.Left = workArea.Right - window.Width;
                    window.Top = workArea.Bottom - window.Height;
                    break;
                case PeltaLinWindowStartupLocation.TopLeft:
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    window.Left = workArea.Left;
                    window.Top = workArea.Top;
                    break;
                case PeltaLinWindowStartupLocation.TopRight:
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    window.Left = workArea.Right - window.Width;
                    window.Top = workArea.Top;
                    break;
                default:
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;
            }
            window.Show();
            return window;
        }
    }
}
