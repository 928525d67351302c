/*
 * Lists the usable network adapters and switches one of them between a static address and DHCP by
 * running netsh. ConfigureNetwork and Reset build the netsh command line and wait for it to
 * finish. The adapter name is quoted so that names with spaces still pass as one argument.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.IpConfiguration;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// The till's wired and wireless adapters that are up, set through netsh: a static address on
    /// the printer's subnet while its IP is changed, DHCP again afterwards.
    /// </summary>
    internal class NetworkAdapterService : INetworkAdapterService
    {
        public IEnumerable<string> GetAdapterNames()
        {
            // Keeps only adapters that are up and are Ethernet or Wi-Fi; ToList takes a snapshot.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(o => o.OperationalStatus == OperationalStatus.Up
                    && (o.NetworkInterfaceType == NetworkInterfaceType.Ethernet || o.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                .Select(o => o.Name)
                .ToList();
        }

        public void ConfigureNetwork(string adapterName, string ipAddress, string gateway, string subnetMask)
        {
            // netsh expects address, mask and gateway in that order, so mask and gateway are
            // swapped relative to the parameter order.
            RunNetsh(string.Format("interface ip set address name=\"{0}\" static {1} {2} {3}", adapterName, ipAddress, subnetMask, gateway));
        }

        public void Reset(string adapterName)
        {
            RunNetsh(string.Format("interface ip set address name=\"{0}\" dhcp", adapterName));
        }

        private static void RunNetsh(string arguments)
        {
            // UseShellExecute false is what lets CreateNoWindow hide the console window.
            var startInfo = new ProcessStartInfo("netsh", arguments)
            {
                CreateNoWindow = true,
                UseShellExecute = false
            };
            using (var process = Process.Start(startInfo))
            {
                // Blocks until netsh exits, so the adapter change has run before the call returns.
                process.WaitForExit();
            }
        }
    }
}
