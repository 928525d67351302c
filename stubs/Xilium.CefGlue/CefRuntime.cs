// Stand-in for the CEF engine (Xilium.CefGlue): runtime start-up and settings. No engine is
// loaded; the calls succeed and do nothing, so code that starts the engine runs on.
using System;

namespace Xilium.CefGlue
{
    public static class CefRuntime
    {
        public static void Load()
        {
        }

        /// <summary>
        /// -1 means "this is the browser process, go on", as the real engine answers there.
        /// </summary>
        public static int ExecuteProcess(CefMainArgs args, CefApp application, IntPtr windowsSandboxInfo)
        {
            return -1;
        }

        public static void Initialize(CefMainArgs args, CefSettings settings, CefApp application, IntPtr windowsSandboxInfo)
        {
        }

        public static void Shutdown()
        {
        }

        /// <summary>
        /// Always true here, whatever the arguments; in CefGlue this returns the engine's answer,
        /// which can be false.
        /// </summary>
        public static bool RegisterSchemeHandlerFactory(string schemeName, string domainName, CefSchemeHandlerFactory factory)
        {
            return true;
        }

        /// <summary>
        /// Always true as well; the script code is never run or checked.
        /// </summary>
        public static bool RegisterExtension(string extensionName, string javascriptCode, CefV8Handler handler)
        {
            return true;
        }
    }

    public sealed class CefMainArgs
    {
        public CefMainArgs(string[] args)
        {
            Args = args;
        }

        public string[] Args { get; private set; }
    }

    public sealed class CefSettings
    {
        public bool NoSandbox { get; set; }
        public string BrowserSubprocessPath { get; set; }
        public bool MultiThreadedMessageLoop { get; set; }
        public string ResourcesDirPath { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public string CachePath { get; set; }
        public string LocalesDirPath { get; set; }
        public bool ExternalMessagePump { get; set; }
        public bool SingleProcess { get; set; }
        public CefContextSafetyImplementation ContextSafetyImplementation { get; set; }
    }

    public enum CefContextSafetyImplementation
    {
        SafeDefault,
    }

    public sealed class CefCommandLine
    {
        public void AppendSwitch(string name)
        {
        }

        public void AppendSwitch(string name, string value)
        {
        }
    }

    public abstract class CefApp
    {
        protected virtual void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine)
        {
        }

        protected virtual CefRenderProcessHandler GetRenderProcessHandler()
        {
            return null;
        }
    }

    public sealed class CefBrowserSettings
    {
    }
}
