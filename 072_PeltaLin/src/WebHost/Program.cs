/*
 * Chooses the program's run mode at startup after one shared initialization: it runs as a Windows
 * service when hosted by the service controller, otherwise it handles an "/uninstall" or
 * "/TestServer" switch, and falls back to the settings application. Each mode sets its own log
 * file name before doing its work.
 */
using System.Windows.Forms;
using System;
using System.ServiceProcess;
using PeltaLin.Comm;
using PeltaLin.Setting;
using PeltaLin.WebHost.Service;

namespace PeltaLin.WebHost
{

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Runs before any mode is chosen, so every path starts with this setup done.
            Initialize();
            // Checked first, so a service process ignores all command-line switches.
            if (ServiceHelper.IsInServiceProcess)
            {
                LogUtils.DefaultLogFileName = "Service";
                LogUtils.LogInfo("************************** 服务开始启动 **************************");
                try
                {
                    ServiceHelper.RunAsService(new ServiceBase[]
                    {
                        new HostService(),
                    });
                }
                catch (Exception ex)
                {
                    // A failure while running as a service is only logged, so the finally block
                    // still writes the closing log line.
                    LogUtils.LogError(ex);
                }
                finally
                {
                    LogUtils.LogInfo("************************** 服务结束 **************************");
                }
                return;
            }
            // Checked before "/TestServer", so uninstall wins when both switches are given.
            if (HasArgs(args, "/uninstall"))
            {
                SelfInstaller.UninstallMe(SettingForm.GetServicePath());
                return;
            }
            if (HasArgs(args, "/TestServer"))
            {
                // "/Hide" is only read together with "/TestServer".
                Boolean hiden = HasArgs(args, "/Hide");
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                LogUtils.DefaultLogFileName = "TestServer";
                Application.Run(new TestServerForm(hiden));
                return;
            }

            // Reached when no recognized switch is present.
            LogUtils.DefaultLogFileName = "Setting";
            SettingApplication.Run();
        }

        /// <summary>
        /// Returns false for null or empty args; otherwise stops at the first item that
        /// SysUtils.EqualString matches against key.
        /// </summary>
        private static Boolean HasArgs(String[] args, String key)
        {
            if (args != null && args.Length > 0)
                foreach (var item in args)
                    if (SysUtils.EqualString(item, key))
                        return true;
            return false;
        }

        static void Initialize()
        {
            PeltaLin.Comm.Sqlite.SqliteHelper.Initialize();
            PeltaLin.Core.ObjectInitializer.Initialize();
        }
    }
}
