// Stand-in for the CEF engine (Xilium.CefGlue.WindowsForms): the browser control. It is a plain
// Windows Forms control that shows nothing and loads no page.
using System;
using System.Windows.Forms;

namespace Xilium.CefGlue.WindowsForms
{
    public sealed class LoadEndEventArgs : EventArgs
    {
        public LoadEndEventArgs(CefFrame frame, int httpStatusCode)
        {
            Frame = frame;
            HttpStatusCode = httpStatusCode;
        }

        public CefFrame Frame { get; private set; }

        public int HttpStatusCode { get; private set; }
    }

    public sealed class LoadStartEventArgs : EventArgs
    {
        public LoadStartEventArgs(CefFrame frame)
        {
            Frame = frame;
        }

        public CefFrame Frame { get; private set; }
    }

    public sealed class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }

    public class CefWebClient : CefClient
    {
        public CefWebClient(CefWebBrowser core)
        {
        }
    }

    public class CefWebBrowser : Control
    {
        public CefWebBrowser()
        {
            Browser = new CefBrowser();
            Client = CreateWebClient();
        }

        public event EventHandler<LoadStartEventArgs> LoadStarted;

        public event EventHandler<LoadEndEventArgs> LoadEnd;

        public event EventHandler<TitleChangedEventArgs> TitleChanged;

        /// <summary>
        /// No page loads without an engine.
        /// </summary>
        public bool IsLoading
        {
            get { return false; }
        }

        public string StartUrl { get; set; }

        /// <summary>
        /// Takes the page's process messages; with no engine, no message arrives.
        /// </summary>
        public Xilium.CefGlue.PeltaLin.IWebViewMessage MessageHandler { get; set; }

        public CefBrowserSettings BrowserSettings { get; set; }

        public CefBrowser Browser { get; private set; }

        public CefWebClient Client { get; private set; }

        protected virtual CefWebClient CreateWebClient()
        {
            return new CefWebClient(this);
        }

        /// <summary>
        /// Loads no page: there is no engine.
        /// </summary>
        public void NavigateTo(string url)
        {
        }

        /// <summary>
        /// Takes the handler of the page's queries; with no engine, no query arrives.
        /// </summary>
        public void SetHandler(Xilium.CefGlue.Wrapper.CefMessageRouterBrowserSide.Handler handler)
        {
        }

        /// <summary>
        /// Runs no script: there is no page.
        /// </summary>
        public void ExecuteScript(string script)
        {
        }

        /// <summary>
        /// Opens the developer tools; without an engine there are none to show.
        /// </summary>
        public void OpenTool()
        {
        }
    }
}
