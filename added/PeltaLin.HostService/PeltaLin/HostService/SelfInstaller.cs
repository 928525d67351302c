using System;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.HostService
{
    /// <summary>
    /// Registers this program as the Windows service of the host (its ProjectInstaller), removes it,
    /// and finds the installed service by name, as the settings screen and the start do.
    /// </summary>
    public static class SelfInstaller
    {
        private static string ExePath
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(SelfInstaller).Assembly).Location; }
        }

        public static bool InstallMe()
        {
            try
            {
                ManagedInstallerClass.InstallHelper(new[] { ExePath });
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("安装主机服务失败", ex);
                return false;
            }
        }

        public static bool UninstallMe()
        {
            try
            {
                ManagedInstallerClass.InstallHelper(new[] { "/u", ExePath });
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("卸载主机服务失败", ex);
                return false;
            }
        }

        /// <summary>Whether a service of that name is installed; <paramref name="service"/> is it, else null.</summary>
        public static bool CheckService(string serviceName, out ServiceController service)
        {
            service = null;
            try
            {
                service = ServiceController.GetServices().FirstOrDefault(o => string.Equals(o.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("查询主机服务失败", ex);
            }
            return service != null;
        }
    }
}
