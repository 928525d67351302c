/*
 * Registers a CEF V8 extension whose script comes from embedded resources and whose native calls
 * go to PeltaLinCefV8Handler.
 */
using PeltaLin.CEFNative.Properties;
using Xilium.CefGlue;

namespace PeltaLin.CEFNative
{
    public class NativeJSCreator
    {
        public static void Init()
        {
            Xilium.CefGlue.CefRuntime.RegisterExtension("PeltaLinExtensionName", Properties.Resources.nativeJs, new Xilium.CefGlue.PeltaLinCefV8Handler());
        }

    }

}
