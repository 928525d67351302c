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
            // The page calls the program through window.external.Request(functionName, argumentsJson).
            _browser.ObjectForScripting = new ScriptBridge(webPageInfo);
            // A handler done with the page closes the window (CloseWebPage); the page's load script runs after each load.
            webPageInfo.CloseRequested += () => Dispatcher.BeginInvoke(new Action(Close));
            _browser.LoadCompleted += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(webPageInfo.DocumentLoadedScript))
                {
                    try { _browser.InvokeScript("eval", webPageInfo.DocumentLoadedScript); }
                    catch (System.Runtime.InteropServices.COMException) { }
                }
            };
            _browser.Navigate(new Uri(webPageInfo.RequestURL, UriKind.RelativeOrAbsolute));
        }

        public WebPageInfo WebPageInfo { get; }

        /// <summary>
        /// Opens the page in a window owned by the given window handle, placed as asked.
        /// </summary>
        public static WebViewWindow OpenBrowser(WebPageInfo webPageInfo, IntPtr ownerHandle, PeltaLinWindowStartupLocation startupLocation)
        {
            var window = new WebViewWindow(webPageInfo);
            if (ownerHandle != IntPtr.Zero)
            {
                new System.Windows.Interop.WindowInteropHelper(window).Owner = ownerHandle;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            var settings = webPageInfo.BrowserWindowSettings;
            if (settings != null)
            {
                if (!string.IsNullOrEmpty(settings.Title))
                {
                    window.Title = settings.Title;
                }
                if (settings.WindowState.HasValue)
                {
                    window.WindowState = settings.WindowState.Value;
                }
            }
            window.Show();
            return window;
        }

        /// <summary>
        /// The object the page sees as window.external: a call names a function and passes its
        /// arguments as a JSON array of strings; the answer is what the handler gave back.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public class ScriptBridge
        {
            private readonly WebPageInfo webPageInfo;

            public ScriptBridge(WebPageInfo webPageInfo)
            {
                this.webPageInfo = webPageInfo;
            }

            public string Request(string functionName, string argumentsJson)
            {
                string[] arguments = string.IsNullOrEmpty(argumentsJson) ? new string[0] : Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(argumentsJson);
                var callback = new ResultCallback();
                webPageInfo.OnProcessMessageReceived(null, null, 0, functionName, arguments, false, callback);
                return callback.Result;
            }

            /// <summary>
            /// Keeps the answer the page info gives, to return it to the page.
            /// </summary>
            private class ResultCallback : Xilium.CefGlue.Wrapper.CefMessageRouterBrowserSide.Callback
            {
                public string Result { get; private set; }

                public override void Success(string response)
                {
                    Result = response;
                }

                public override void Failure(int errorCode, string errorMessage)
                {
                    Result = null;
                }
            }
        }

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
