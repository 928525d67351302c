using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;

namespace PeltaLin.Client.Controls
{
    /// <summary>
    /// The client of CefWebBrowserEx; its keyboard handler is the one set with SetKeyboardHandler.
    /// </summary>
    public class CefWebClientEx : CefWebClient
    {
        private CefKeyboardHandler keyboardHandler;

        public CefWebClientEx(CefWebBrowser core)
            : base(core)
        {
        }

        public void SetKeyboardHandler(CefKeyboardHandler handler)
        {
            this.keyboardHandler = handler;
        }

        protected override CefKeyboardHandler GetKeyboardHandler()
        {
            return this.keyboardHandler;
        }
    }
}
