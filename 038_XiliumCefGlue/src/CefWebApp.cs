using PeltaLin.CefClient.ClientApp;
using PeltaLin.CEFNative;
using System;
using System.IO;
using Xilium.CefGlue.PeltaLin;
using Xilium.CefGlue.Wrapper;
namespace Xilium.CefGlue
{
    public class CefWebApp : CefApp
    {
        const string libcef_dll_hash32 = "ED5F21B592824038FD1913B1DEC8C236BBEE3591";
        public const string ZIP_FILE_HASH = "902CA31116E042D297DBAC548356526958A5CC7B";
        static bool _initialized = false;

        public static void CloseCEF()
        {
            CefRuntime.Shutdown();
        }

       public static bool VerifyCEF()
       {
            return VerifyCEF(false);
       }


        public static bool VerifyCEF(bool recheck = false)
        {
            if (!_initialized || recheck)
            {

                string cefpath = GetCefPath();
                if (string.IsNullOrEmpty(cefpath))
                    return false;

                if (!Directory.Exists(cefpath))
                {
                    return false;
                }

                string liburl = Path.Combine(cefpath, "libcef.dll");
                if (!File.Exists(liburl))
                {
                    return false;
                }

                HashHelper hash = new HashHelper();
                if (!hash.VerifyFile(liburl, libcef_dll_hash32))
                    return false;

                Environment.SetEnvironmentVariable("PATH", cefpath);
                _initialized = true;
                return true;
            }

            return true;
        }

        private CefRenderProcessHandler _renderProcessHandler = new PeltaLinCefRenderProcessHandler();

        public static int InitCEF()
        {
            try
            {

                if (!VerifyCEF(false))                
                 return -200;//cef not installed 

                CefRuntime.Load();

                var nativejspath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "website\\native.js");
                var mainArgs = new CefMainArgs(new[] { "--nativeJsPath=" + nativejspath });

                var application = new CefWebApp();

                int exitCode = CefRuntime.ExecuteProcess(mainArgs, application,
                                                     IntPtr.Zero);

                if (exitCode != -1)
                {
                    return exitCode;
                }

                foreach (var arg in Environment.GetCommandLineArgs())
                {
                    if (arg.StartsWith("--type="))
                    {
                        return -2;//there was type prase args there.
                    }
                }

                string cefpath = GetCefPath();
                var settings = GetCefSettings(cefpath);


                CefRuntime.Initialize(mainArgs, settings, application, IntPtr.Zero);
                RegisterSchemes();
            }
            catch (Exception)
            {
                return -9999;
            }


            return 0;
        }

        public static string GetCefPath()
        {
            string cefpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "pospalcef2690");
            return cefpath;
        }

        private static CefSettings GetCefSettings(string cefpath)
        {
            string mypath = GetCefPath();
            var settings = new CefSettings
            {
                NoSandbox = true,
                BrowserSubprocessPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PeltaLin.CEFHost.exe"),
                MultiThreadedMessageLoop = true,
                ResourcesDirPath = cefpath,
#if DEBUG
                RemoteDebuggingPort = 33229,
#endif
                CachePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp\\caches"),
                LocalesDirPath = Path.Combine(cefpath, "locales"),
                ExternalMessagePump = true,
            };
            return settings;
        }


        protected override void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine)
        {
            commandLine.AppendSwitch("disable-web-security");
            commandLine.AppendSwitch("disable-legacy-window", "1");
            commandLine.AppendSwitch("disable-gpu");
            commandLine.AppendSwitch("disable-gpu-compositing");
            commandLine.AppendSwitch("disable-d3d11");
            commandLine.AppendSwitch("disable-direct-composition");
            commandLine.AppendSwitch("use-angle", "swiftshader");
        }

        static void RegisterSchemes()
        {
            CefRuntime.RegisterSchemeHandlerFactory("http", "localstore.peltalin.cn", new PeltaLinLocalSchemeHandlerFactory(false));
            CefRuntime.RegisterSchemeHandlerFactory("http", "localwebsite.peltalin.cn", new PeltaLinLocalSchemeHandlerFactory(true));
        }

        protected override CefRenderProcessHandler GetRenderProcessHandler()
        {
            return _renderProcessHandler;
        }


    }

    public class PeltaLinCefRenderProcessHandler : CefRenderProcessHandler
    {

        CefMessageRouterRendererSide cefMessageRouterRendererSide;

        public PeltaLinCefRenderProcessHandler()
        {

            cefMessageRouterRendererSide = CefMessageRouterRendererSide.Create(new CefMessageRouterConfig()
            {
                JSCancelFunction = "PeltaLinNativeQueryCancel",
                JSQueryFunction = "PeltaLinNativeQuery",
            });

        }

        protected override void OnContextCreated(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
            cefMessageRouterRendererSide.OnContextCreated(browser, frame, context);

        }

        protected override void OnContextReleased(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
            cefMessageRouterRendererSide.OnContextReleased(browser, frame, context);
        }

        protected override bool OnProcessMessageReceived(CefBrowser browser, CefFrame frame, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return cefMessageRouterRendererSide.OnProcessMessageReceived(browser, sourceProcess, message);


        }

        protected override void OnWebKitInitialized()
        {
            NativeJSCreator.Init();
            base.OnWebKitInitialized();
        }



    }

    public class PeltaLinCefV8Handler : CefV8Handler
    {
        protected override bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
        {

            string guid = Guid.NewGuid().ToString("N");
            var frame = CefV8Context.GetCurrentContext().GetFrame();
            CefProcessMessage cpm = CefProcessMessage.Create(name);
            cpm.Arguments.SetString(0, guid);
            if (arguments != null)
            {
                for (int i = 0; i < arguments.Length; i++)
                {
                    cpm.Arguments.SetString(i + 1, arguments[i].GetStringValue());
                }
            }

            frame.SendProcessMessage(CefProcessId.Browser, cpm);
            returnValue = CefV8Value.CreateString(guid);
            exception = null;
            return true;
        }
    }

    public class PeltaLinLocalSchemeHandlerFactory : CefSchemeHandlerFactory
    {
        bool localDir;

        public PeltaLinLocalSchemeHandlerFactory(bool localDir)
        {
            this.localDir = localDir;
        }

        protected override CefResourceHandler Create(CefBrowser browser, CefFrame frame, string schemeName, CefRequest request)
        {
            if (localDir)
                return new PeltaLinWebPackResourceHandler();
            else
                return new PeltaLinLocalResourceHandler();
        }
    }
}
