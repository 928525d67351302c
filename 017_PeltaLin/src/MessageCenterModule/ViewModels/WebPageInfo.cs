/*
 * Connects one web page to a CefGlue browser control and the window that hosts it. The host
 * creates a WebPageInfo, then calls InitBy to hand over the browser and two callbacks, one to open
 * a new window and one to close the current one. InitBy sets the start URL, hooks the load events
 * and registers this object as the browser's message handler. Messages from the page then arrive
 * in OnProcessMessageReceived, which either closes the window or asks the host to open another
 * one. Subclasses reply to the page through SetReturnData and can refuse user closes by overriding
 * RequestCloseBrowserWindow.
 */
using System;
using System.Windows;
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using Xilium.CefGlue;
using Xilium.CefGlue.PeltaLin;
using Xilium.CefGlue.WindowsForms;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    public class WebPageInfo : IWebViewMessage
    {
        #region Fields

        /// <summary>
        /// Both callbacks stay null until InitBy sets them, and until then the dispatched calls do
        /// nothing.
        /// </summary>
        private Action _closeWindow;
        private Action<WebPageInfo> _openNewBrowserWindow;
        private readonly string _requestURL;
        private readonly double _contentWidth;
        private readonly double _contentHeight;

        #endregion

        #region Ctor

        /// <summary>
        /// A null or empty URL throws. NaN or infinite sizes are stored here and later skipped by
        /// InitBy, which leaves the browser's own size unchanged.
        /// </summary>
        public WebPageInfo(string requestURL, double contentWidth, double contentHeight)
        {

            if (string.IsNullOrEmpty(requestURL))
            {
                throw new ArgumentException();
            }


            _requestURL = requestURL;
            _contentWidth = contentWidth;
            _contentHeight = contentHeight;
        }
        /// <summary>
        /// Used for pages opened by a page message. The content size fields stay at 0, and the
        /// hosting window reads the settings for its size instead.
        /// </summary>
        internal WebPageInfo(string requestURL, BrowserWindowSettings browserWindowSettings)
        {
            if (string.IsNullOrEmpty(requestURL))
            {
                throw new ArgumentException();
            }
            _requestURL = requestURL;
            BrowserWindowSettings = browserWindowSettings;
        }

        #endregion

        internal BrowserWindowSettings BrowserWindowSettings { get; set; }


        #region Methods

        protected void CloseBrowserWindow()
        {
            // Invoke runs the callback on the application's dispatcher thread and blocks the
            // caller until the callback finishes.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _closeWindow?.Invoke();
            }));
        }

        /// <summary>
        /// The default allows the close. WebView cancels a user-initiated close when an override
        /// returns false, but not a close the page requested.
        /// </summary>
        public virtual bool RequestCloseBrowserWindow()
        {
            return true;
        }

        protected void OpenNewBrowserWindow(WebPageInfo webPageInfo)
        {
            if (webPageInfo == null)
                return;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _openNewBrowserWindow?.Invoke(webPageInfo);
            }));
        }
        #endregion

        #region WebView Functions


        /// <summary>
        /// Http请求成功时返回的状态码
        /// </summary>
        protected int? HttpStatusCode { get; private set; }

        public CefWebBrowser CefWebBrowser { get; private set; }


        public void InitBy(CefWebBrowser cefWebBrowser, Action<WebPageInfo> openNewBrowserWindow, Action closeWindow)
        {
            if (cefWebBrowser == null)
            {
                throw new ArgumentException();
            }
            if (openNewBrowserWindow == null)
            {
                throw new ArgumentNullException(nameof(openNewBrowserWindow));
            }
            if (closeWindow == null)
            {
                throw new ArgumentNullException(nameof(closeWindow));
            }

            _openNewBrowserWindow = openNewBrowserWindow;
            _closeWindow = closeWindow;

            CefWebBrowser = cefWebBrowser;
            CefWebBrowser.StartUrl = _requestURL;
            // Removing each handler before adding it keeps a single subscription if InitBy is
            // called again with the same browser.
            CefWebBrowser.LoadStarted -= CefBrowserLoadStartedHandler;
            CefWebBrowser.LoadStarted += CefBrowserLoadStartedHandler;
            CefWebBrowser.LoadEnd -= CefBrowserLoadEndHandler;
            CefWebBrowser.LoadEnd += CefBrowserLoadEndHandler;

            CefWebBrowser.MessageHandler = this;

            // The cast truncates, so 640.9 becomes 640.
            if (!double.IsNaN(_contentWidth) && !double.IsInfinity(_contentWidth))
            {
                CefWebBrowser.Width = (int)_contentWidth;
            }

            if (!double.IsNaN(_contentHeight) && !double.IsInfinity(_contentHeight))
            {
                CefWebBrowser.Height = (int)_contentHeight;
            }

        }

        public bool CloseWebPage()
        {
            return true;
        }

        private void CefBrowserLoadStartedHandler(object sender, LoadStartEventArgs e)
        {
            // Cleared at each load start, so the value is null while a load runs and afterwards
            // holds only the code of the most recently finished load.
            HttpStatusCode = null;
        }

        private void CefBrowserLoadEndHandler(object sender, LoadEndEventArgs e)
        {
            HttpStatusCode = e.HttpStatusCode;
        }

        /// <summary>
        /// 接受页面派发的事件
        /// </summary>
        public virtual bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            var messsageName = message.Name;
            // Argument 0 is read for every message. For an open request, argument 1 is the URL and
            // argument 2 is the settings text passed to ToObject.
            var url = message.Arguments.GetString(0);
            switch (messsageName)
            {
                case "PeltaLinClientWindowClose":
                    CloseBrowserWindow();
                    return true;
                case "PeltaLinClientWindowOpenNewWindow":
                    try
                    {
                        var requestURL = message.Arguments.GetString(1);
                        var browserWindowSettings = message.Arguments.GetString(2).ToObject<BrowserWindowSettings>();
                        var args = new WebPageInfo(requestURL, browserWindowSettings);
                        OpenNewBrowserWindow(args);
                        return true;
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    // Any failure lands here, for example an empty URL that makes the constructor
                    // throw. The method then returns false, as it does for an unknown message
                    // name.
                    break;
            }
            return false;
        }
        /// <summary>
        /// 设置页面异步调用返回结果
        /// </summary>
        protected void SetReturnData(string id, string name, string data)
        {
            // InitBy must run first, because CefWebBrowser is null before it. For example, an id
            // of a'1 reaches the script as 'a\'1'.
            CefWebBrowser.ExecuteScript($"PeltaLinStore.CallBack('{EscapeScriptString(id)}','{EscapeScriptString(name)}','{EscapeScriptString(data)}')");
        }

        private static string EscapeScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            // Backslashes are doubled first so the backslashes added later for quotes and line
            // breaks are not doubled again. U+2028 and U+2029 are escaped because JavaScript
            // string literals can treat them as line terminators.
            return value.Replace("\\", "\\\\")
                .Replace("'", "\\'")
                .Replace("\r", "\\r")
                .Replace("\n", "\\n")
                .Replace("\u2028", "\\u2028")
                .Replace("\u2029", "\\u2029");
        }

        #endregion








    }
}
