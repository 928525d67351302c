// Stand-in for the CEF engine (Xilium.CefGlue): the handler a browser control hands the page's
// process messages to (CefWebBrowser.MessageHandler).
namespace Xilium.CefGlue.PeltaLin
{
    public interface IWebViewMessage
    {
        bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message);
    }
}
