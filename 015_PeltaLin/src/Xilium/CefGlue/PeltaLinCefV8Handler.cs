/*
 * Forwards each native script call to the browser process as a message named after the called
 * function, carrying a fresh id that is also returned to the script.
 */
using System;

namespace Xilium.CefGlue
{
    public class PeltaLinCefV8Handler : CefV8Handler
    {
        protected override bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
        {
            string uid = Guid.NewGuid().ToString("N");
            CefFrame frame = CefV8Context.GetCurrentContext().GetFrame();
            CefProcessMessage message = CefProcessMessage.Create(name);

            message.Arguments.SetString(0, uid);
            if (arguments != null)
            {
                for (int i = 0; i < arguments.Length; i++)
                {
                    // Slot 0 holds the id, so each argument shifts up one slot, and every argument
                    // is sent as a string.
                    message.Arguments.SetString(i + 1, arguments[i].GetStringValue());
                }
            }

            frame.SendProcessMessage(CefProcessId.Browser, message);

            returnValue = CefV8Value.CreateString(uid);
            exception = null;
            return true;
        }
    }

}
