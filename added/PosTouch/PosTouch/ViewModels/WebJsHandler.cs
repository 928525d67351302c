using System;
using Xilium.CefGlue;
using Xilium.CefGlue.Wrapper;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The till's handler of the queries an embedded web page sends (the browser's message router).
    /// A query is its function name followed by its arguments, separated as the Client's pages do
    /// ("\r\n#p#"). No part names a function the till answers itself, so every query is reported
    /// unhandled (the page info then hands it to its subscribers, see PeltaLinWebPageInfo).
    /// Held in no part; written from its callers.
    /// </summary>
    public class WebJsHandler : CefMessageRouterBrowserSide.Handler
    {
        private static readonly string[] Separator = new string[] { "\r\n#p#" };

        /// <summary>
        /// Answers a query of the page through the callback; returns whether the till took it.
        /// </summary>
        public static bool ProcessRequestMessage(string functionName, string[] args, CefMessageRouterBrowserSide.Callback callback)
        {
            return false;
        }

        public override bool OnQuery(CefBrowser browser, CefFrame frame, long queryId, string request, bool persistent, CefMessageRouterBrowserSide.Callback callback)
        {
            if (string.IsNullOrEmpty(request))
            {
                return false;
            }
            var parts = request.Split(Separator, StringSplitOptions.None);
            var args = new string[parts.Length - 1];
            Array.Copy(parts, 1, args, 0, args.Length);
            if (ProcessRequestMessage(parts[0], args, callback))
            {
                return true;
            }
            callback?.Failure(404, string.Format("方法“{0}”不存在！", parts[0]));
            return true;
        }
    }
}
