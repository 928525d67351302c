/*
 * Starts and stops the CEF runtime at most once per process, using a lock-guarded flag. InitCEF
 * loads CEF, applies command-line switches and settings, then registers a local scheme handler.
 * CloseCEF shuts the runtime down and exits the WinForms application. Both return early when CEF
 * is already in the requested state.
 */
using System;
using System.IO;
using Xilium.CefGlue;
using Xilium.CefGlue.PeltaLin;
using System.Windows.Forms;

namespace PosTouch.Views.Base.WebBroswer
{
    public class CefWebApp : CefApp
    {
        private static bool hasInit = false;//记录是否已经初始化过了
        private static object syscState = new object();//线程同步关键字

        //关闭CefGlue
        public static void CloseCEF()
        {
            lock (syscState)
            {
                if (!hasInit)
                {
                    return;
                }
                // The flag is cleared inside the lock, so concurrent callers return early, while
                // Shutdown runs outside the lock.
                hasInit = false;
            }


            CefRuntime.Shutdown();



            Application.Exit();


        }



        protected override void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine)
        {
            // processType is not checked, so these switches apply to every process type.
            commandLine.AppendSwitch("disable-gpu");
            commandLine.AppendSwitch("disable-gpu-compositing");
            commandLine.AppendSwitch("disable-web-security");

            commandLine.AppendSwitch("enable-system-flash");
        }

        //初始化cefglue
        public static int InitCEF(params string[] args)
        {
            try
            {
                lock (syscState)
                {
                    if (hasInit)
                    {
                        return 0;
                    }
                    // The flag is set before loading, so a second caller gets 0 even while the
                    // first is still initializing.
                    hasInit = true;
                }

                CefRuntime.Load();

                var args2 = new CefMainArgs(new string[0]);
                var fun = new CefWebApp();


                // -1 marks the main browser process; any other value is a finished subprocess's
                // exit code, which is returned.
                var exitcode = CefRuntime.ExecuteProcess(args2, fun, IntPtr.Zero);
                if (exitcode != -1)
                {
                    return exitcode;
                }


                var resDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CefForXp");

                var settings = new CefSettings()
                {
                    SingleProcess = false,
                    BrowserSubprocessPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PeltaLin.CEFHost.exe"),
                    MultiThreadedMessageLoop = true,
                    ResourcesDirPath = resDir,
                    ContextSafetyImplementation = CefContextSafetyImplementation.SafeDefault,
                    CachePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp", "caches"),
                    LocalesDirPath = Path.Combine(resDir, "locales"),
                };

                foreach (var arg in Environment.GetCommandLineArgs())
                {
                    // A "--type=" argument marks a CEF subprocess, which returns -2 without
                    // initializing.
                    if (arg.StartsWith("--type="))
                    {
                        return -2;
                    }
                }

                CefRuntime.Initialize(args2, settings, fun, IntPtr.Zero);

                RegisterSchemes();

            }
            catch (Exception)
            {
                // Any exception yields -9999, and hasInit stays true.
                return -9999;
            }
            return 0;
        }

        private static void RegisterSchemes()
        {
            CefRuntime.RegisterSchemeHandlerFactory("http", "localstore.peltalin.cn", new PeltaLinLocalSchemeHandlerFactory());
        }
    }

    public class PeltaLinLocalSchemeHandlerFactory : CefSchemeHandlerFactory
    {
        protected override CefResourceHandler Create(CefBrowser browser, CefFrame frame, string schemeName, CefRequest request)

        {
            // Each request gets its own handler instance.
            return new PeltaLinLocalResourceHandler();
        }
    }
}
