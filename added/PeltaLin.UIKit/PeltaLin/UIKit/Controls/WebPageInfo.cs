using System;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Address and content size of a page opened in a WebViewWindow, or its address with the window
    /// settings (size, place, title) to open it with.
    /// </summary>
    public partial class WebPageInfo
    {
        public WebPageInfo(string requestURL, double contentWidth, double contentHeight)
        {
            if (string.IsNullOrEmpty(requestURL))
            {
                throw new ArgumentException();
            }
            RequestURL = requestURL;
            ContentWidth = contentWidth;
            ContentHeight = contentHeight;
        }

        public WebPageInfo(string requestURL, BrowserWindowSettings browserWindowSettings)
        {
            if (string.IsNullOrEmpty(requestURL))
            {
                throw new ArgumentException();
            }
            RequestURL = requestURL;
            BrowserWindowSettings = browserWindowSettings;
            ContentWidth = browserWindowSettings?.ContentWidth ?? 0;
            ContentHeight = browserWindowSettings?.ContentHeight ?? 0;
        }

        public BrowserWindowSettings BrowserWindowSettings { get; }
        public string RequestURL { get; }
        public double ContentWidth { get; }
        public double ContentHeight { get; }

        /// <summary>
        /// Raised when the page calls the program (the browser bridge).
        /// </summary>
        public event Action<WebRequestReceivedArgs> RequestReceived;

        /// <summary>
        /// Hands a call of the page to the subscribers; returns whether one of them took it.
        /// </summary>
        public bool RaiseRequestReceived(WebRequestReceivedArgs args)
        {
            RequestReceived?.Invoke(args);
            return args.Handled;
        }

        /// <summary>
        /// A query of the page (the browser's message router): hands it to the RequestReceived
        /// subscribers, who answer through the callback; a page type that answers some functions
        /// itself overrides it. Returns whether the query was taken.
        /// </summary>
        public virtual bool OnProcessMessageReceived(Xilium.CefGlue.CefBrowser browser, Xilium.CefGlue.CefFrame frame, long queryId, string functionName, string[] args, bool persistent, Xilium.CefGlue.Wrapper.CefMessageRouterBrowserSide.Callback callback)
        {
            return RaiseRequestReceived(new WebRequestReceivedArgs(functionName, args, callback == null ? null : new Action<string>(callback.Success)));
        }
    }
}
