/*
 * Turns the current executable into a startup entry named after Application.ProductName, leaving
 * all registry work to AutoStartManager.
 */
using Microsoft.Win32;
using System.Windows.Forms;
using static PeltaLin.WebHost.Client.AutoStartManager;

namespace PeltaLin.WebHost.Client
{
    public static class AutoStartReg
    {
        private const string RegistryPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

        /// <summary> 是否为当前的应用开机启动 </summary>
        public static void SetSelfRunning(bool enable, string startArgs = null)
        {

            var exePath = Application.ExecutablePath;

            if (enable)
            {
                if (!string.IsNullOrEmpty(startArgs))
                {
                    // Arguments force quoting: C:\App\Host.exe with "-min" becomes
                    // "C:\App\Host.exe" -min, while without arguments the bare path is stored. The
                    // true/false results of setting and removing are discarded here.
                    exePath = "\"" + exePath + "\" " + startArgs;
                }

                AutoStartManager.SetAutoStart(AppName, exePath);
            }
            else
            {
                AutoStartManager.RemoveAutoStart(AppName);
            }
        }

        public static bool IsAutoStartEnabled()
        {
            return AutoStartManager.IsAutoStartEnabled(AppName);
        }

        /// <summary> 注册表中的名称 </summary>
        private static string AppName = Application.ProductName;

    }
}
