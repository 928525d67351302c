using Xilium.CefGlue.WindowsForms;
using Xilium.CefGlue.Wrapper;

namespace PeltaLin.Client.Controls
{
    /// <summary>
    /// The browser control of MainForm: its client is a CefWebClientEx, and the page's queries
    /// (PeltaLinNativeQuery, as CefWebApp names them on the render side) go to the handler set with
    /// SetHandler.
    /// </summary>
    public class CefWebBrowserEx : CefWebBrowser
    {
        private readonly CefMessageRouterBrowserSide router = new CefMessageRouterBrowserSide(new CefMessageRouterConfig
        {
            JSQueryFunction = "PeltaLinNativeQuery",
            JSCancelFunction = "PeltaLinNativeQueryCancel",
        });

        public void SetHandler(CefMessageRouterBrowserSide.Handler handler)
        {
            this.router.AddHandler(handler);
        }

        protected override CefWebClient CreateWebClient()
        {
            return new CefWebClientEx(this);
        }
    }
}
