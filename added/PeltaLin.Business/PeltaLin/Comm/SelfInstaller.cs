/*
 * Installs or uninstalls a service executable through ManagedInstallerClass.InstallHelper. Both
 * methods log any exception and return false instead of throwing.
 */
using System;
using System.Configuration.Install;

namespace PeltaLin.Comm
{
    /// <summary>
    /// Registers or removes a service executable through its installers, as installutil does.
    /// </summary>
    public static class SelfInstaller
    {
        public static bool InstallMe(string exePath)
        {
            try
            {
                // The bare path runs that assembly's installers in install mode.
                ManagedInstallerClass.InstallHelper(new string[] { exePath });
                return true;
            }
            catch (Exception ex)
            {
                LogUtils.LogError(ex);
                return false;
            }
        }

        public static bool UninstallMe(string exePath)
        {
            try
            {
                // "/u" switches the same call to uninstall.
                ManagedInstallerClass.InstallHelper(new string[] { "/u", exePath });
                return true;
            }
            catch (Exception ex)
            {
                LogUtils.LogError(ex);
                return false;
            }
        }
    }
}
