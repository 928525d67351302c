/*
 * Hosts a CefGlue browser for one WebPageInfo inside a WPF window. The constructor initializes
 * CEF, creates the browser and passes it to InitBy with two callbacks: one opens each requested
 * page in a new WebView, the other closes this window. The window takes its size and state from
 * the page's settings when present, and otherwise from the hosted content.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms.Integration;
using PeltaLin.MessageCenterModule.ViewModels;
using PeltaLin.UIKit.Controls;
using WebPageInfo = PeltaLin.MessageCenterModule.ViewModels.WebPageInfo;
using Xilium.CefGlue;
using Xilium.CefGlue.PeltaLin;
using Xilium.CefGlue.WindowsForms;
using CefWebApp = PosTouch.Views.Base.WebBroswer.CefWebApp;

namespace PeltaLin.MessageCenterModule.Views
{
    /// <summary>
    /// WebView 的交互逻辑
    /// </summary>
    public partial class WebView
    {
        /// <summary>
        /// True only while CloseWindow is running Close, so OnClosing skips the page's veto for
        /// closes the page asked for.
        /// </summary>
        private bool _internalInvokeCloseWindow;
        private readonly WebPageInfo _webPageInfo;
        private readonly CefWebBrowser _cefBrowser;


        public WebView(WebPageInfo webPageInfo)
        {
            CefWebApp.InitCEF(new string[] { });
            InitializeComponent();

            _webPageInfo = webPageInfo;
            _cefBrowser = new CefWebBrowser();
            _webPageInfo.InitBy(_cefBrowser, info => new WebView(info).Show(), CloseWindow);
            _cefBrowser.TitleChanged -= CefBrowserTitleChangedHandler;
            _cefBrowser.TitleChanged += CefBrowserTitleChangedHandler;

            var windowsFormsHost = new WindowsFormsHost { Child = _cefBrowser };
            RootContainer.Children.Add(windowsFormsHost);

            if (_webPageInfo.BrowserWindowSettings != null)
            {
                var browserWindowSettings = _webPageInfo.BrowserWindowSettings;
                // Either coordinate being set selects manual startup placement. Width, height and
                // state are each applied on their own, and only when set.
                if (browserWindowSettings.X != null || browserWindowSettings.Y != null)
                {
                    WindowStartupLocation = WindowStartupLocation.Manual;
                }
                if (browserWindowSettings.Width != null)
                {
                    Width = (double)browserWindowSettings.Width;
                }
                if (browserWindowSettings.Height != null)
                {
                    Height = (double)browserWindowSettings.Height;
                }
                if (browserWindowSettings.WindowState != null)
                {
                    WindowState = (WindowState)browserWindowSettings.WindowState;
                }
            }
            else
            {
                // Without settings the window fits the browser, whose size InitBy took from the
                // content width and height.
                SizeToContent = SizeToContent.WidthAndHeight;
            }
        }


        private void CefBrowserTitleChangedHandler(object sender, TitleChangedEventArgs e)
        {
            Title = e.Title ?? string.Empty;
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_internalInvokeCloseWindow)
                return;
            // The close is cancelled when the page object refuses, for example when an override of
            // RequestCloseBrowserWindow returns false.
            e.Cancel = !_webPageInfo.RequestCloseBrowserWindow();
        }
        protected override void OnClosed(EventArgs e)
        {
            // The browser is disposed only after the window has actually closed, so a cancelled
            // close keeps it running.
            _cefBrowser.Dispose();
            base.OnClosed(e);
        }


        private void CloseWindow()
        {
            _internalInvokeCloseWindow = true;
            Close();
            _internalInvokeCloseWindow = false;
        }
    }
}
