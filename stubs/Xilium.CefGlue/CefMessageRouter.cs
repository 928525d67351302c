// Stand-in for the CEF engine (Xilium.CefGlue.Wrapper): the message router that carries page
// queries to the browser side. Handlers can be added; since no page runs, no query arrives.
using System.Collections.Generic;

namespace Xilium.CefGlue.Wrapper
{
    public sealed class CefMessageRouterConfig
    {
        public string JSQueryFunction { get; set; }
        public string JSCancelFunction { get; set; }
    }

    public sealed class CefMessageRouterBrowserSide
    {
        private readonly List<Handler> handlers = new List<Handler>();

        /// <summary>
        /// The config is ignored here; in CefGlue it names the page's query and cancel functions.
        /// </summary>
        public CefMessageRouterBrowserSide(CefMessageRouterConfig config)
        {
        }

        public bool AddHandler(Handler handler)
        {
            if (handler == null || handlers.Contains(handler))
            {
                return false;
            }
            handlers.Add(handler);
            return true;
        }

        public abstract class Handler
        {
            public virtual bool OnQuery(CefBrowser browser, CefFrame frame, long queryId, string request, bool persistent, Callback callback)
            {
                return false;
            }
        }

        public abstract class Callback
        {
            public abstract void Success(string response);

            public abstract void Failure(int errorCode, string errorMessage);
        }
    }

    public sealed class CefMessageRouterRendererSide
    {
        private CefMessageRouterRendererSide(CefMessageRouterConfig config)
        {
        }

        public static CefMessageRouterRendererSide Create(CefMessageRouterConfig config)
        {
            return new CefMessageRouterRendererSide(config);
        }

        /// <summary>
        /// Does nothing here; in CefGlue it adds the query functions to the page's window object.
        /// </summary>
        public void OnContextCreated(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
        }

        public void OnContextReleased(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
        }

        public bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }
    }
}
