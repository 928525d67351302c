using System.Net.NetworkInformation;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// Whether the till is on a network (held in no part; written from the member selector's face check,
    /// SelectCustomerView1, which passes it to the membership check of the face service).
    /// </summary>
    internal static class NetWorkHelper
    {
        internal static bool IsConnectNetwork()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
