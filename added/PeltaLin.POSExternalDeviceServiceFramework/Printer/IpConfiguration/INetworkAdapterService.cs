using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.IpConfiguration
{
    /// <summary>
    /// The till's network adapters as NetworkPrinterIpConfigurator uses them: it lists them, gives
    /// one a static address on the printer's subnet and resets it afterwards.
    /// </summary>
    public interface INetworkAdapterService
    {
        IEnumerable<string> GetAdapterNames();

        void ConfigureNetwork(string adapterName, string ipAddress, string gateway, string subnetMask);

        void Reset(string adapterName);
    }
}
