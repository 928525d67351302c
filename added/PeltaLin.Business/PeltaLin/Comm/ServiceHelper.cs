using System;
using System.Linq;
using System.ServiceProcess;

namespace PeltaLin.Comm
{
    /// <summary>
    /// Runs, finds, installs, starts and stops the Windows service of the web host.
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// True when the process was started by the service control manager; only Windows has one.
        /// </summary>
        public static bool IsInServiceProcess
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT && !Environment.UserInteractive;
            }
        }

        public static void RunAsService(ServiceBase[] services)
        {
            ServiceBase.Run(services);
        }

        private static ServiceController FindService(string serviceName)
        {
            try
            {
                return ServiceController.GetServices()
                    .FirstOrDefault(s => SysUtils.EqualString(s.ServiceName, serviceName));
            }
            catch (Exception ex)
            {
                // No service control manager to ask (e.g. not Windows): there is no service.
                LogUtils.LogError(ex);
                return null;
            }
        }

        public static bool IsServiceExist(string serviceName)
        {
            using (ServiceController sc = FindService(serviceName))
            {
                return sc != null;
            }
        }

        /// <summary>
        /// Installs the service from exePath when it is missing, then starts it.
        /// Returns the status reached, or null when the service could not be installed.
        /// </summary>
        public static ServiceControllerStatus? CheckStartService(string serviceName, string exePath, Action<ServiceStartStep> onStep)
        {
            ServiceController sc = FindService(serviceName);
            if (sc == null)
            {
                onStep?.Invoke(ServiceStartStep.Installing);
                SelfInstaller.InstallMe(exePath);
                sc = FindService(serviceName);
                if (sc == null)
                    return null;
            }
            using (sc)
            {
                if (sc.Status != ServiceControllerStatus.Running)
                {
                    onStep?.Invoke(ServiceStartStep.Starting);
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    sc.Refresh();
                }
                return sc.Status;
            }
        }

        /// <summary>
        /// Stops the service. Returns the status reached, or null when there is no such service.
        /// </summary>
        public static ServiceControllerStatus? CheckStopService(string serviceName, Action<ServiceStartStep> onStep)
        {
            ServiceController sc = FindService(serviceName);
            if (sc == null)
                return null;
            using (sc)
            {
                if (sc.Status != ServiceControllerStatus.Stopped)
                {
                    onStep?.Invoke(ServiceStartStep.Starting);
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    sc.Refresh();
                }
                return sc.Status;
            }
        }
    }
}
