/*
 * Extends a browser page so that each query from page script is offered first to WebJsHandler, and
 * only the queries it declines reach the base page's handling.
 */
using PeltaLin.UIKit.Controls;
using Xilium.CefGlue;
using Xilium.CefGlue.Wrapper;

namespace PosTouch.ViewModels
{
    public class PeltaLinWebPageInfo : WebPageInfo
    {
        public PeltaLinWebPageInfo(string requestURL, BrowserWindowSettings browserWindowSettings)
            : base(requestURL, browserWindowSettings)
        {
        }
        public override bool OnProcessMessageReceived(CefBrowser browser, CefFrame frame, long queryId, string functionName, string[] args, bool persistent, CefMessageRouterBrowserSide.Callback callback)
        {
            // If WebJsHandler reports the function as handled, true is returned at once, so the
            // base class never processes the same query.
            if (WebJsHandler.ProcessRequestMessage(functionName, args, callback))
                return true;
            else
                return base.OnProcessMessageReceived(browser, frame, queryId, functionName, args, persistent, callback);
        }
    }
}
