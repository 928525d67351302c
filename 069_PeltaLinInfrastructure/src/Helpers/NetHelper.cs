/*
 * Lists the IPv4 addresses of the machine's network adapters as strings, skipping adapters whose
 * description contains " Virtual ", the loopback address and 169.254 link-local addresses.
 * GetLocalIPString returns the same list as GetLocalAdapterIPList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PeltaLin.Infrastructure.Helpers
{
    public class NetHelper
    {
        private const string LoopbackIp = "127.0.0.1";
        private const string InvalidIpPrefix = "169.254.";
        /// <summary>
        /// Matched case-sensitively together with the spaces around it, so a description that ends
        /// in Virtual or writes it in lowercase is not skipped.
        /// </summary>
        private const string VirtualName = " Virtual ";

        public static IEnumerable<string> GetLocalIPString()
        {
            return GetLocalAdapterIPList();
        }

        public static List<string> GetLocalAdapterIPList()
        {
            List<string> addrList = new List<string>();
            // Adapters are not filtered by operational status, and addresses appear in the order
            // in which adapters and their addresses are enumerated.
            var allNetInterface = NetworkInterface.GetAllNetworkInterfaces();
            //获取适配器信息
            foreach (var netInterface in allNetInterface)
            {
                //过滤一些虚拟网卡(当然也可以获取虚拟网卡的IP,只是意义不大，所以跳过)
                if (netInterface.Description.Contains(VirtualName))
                {
                    continue;
                }
                var ipprops = netInterface.GetIPProperties();
                foreach (var ipAddr in ipprops.UnicastAddresses)
                {
                    //取出IPv4地址
                    if (ipAddr.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        var ip = ipAddr.Address.ToString().Trim();
                        if (ip == LoopbackIp)
                        {
                            continue;
                        }
                        if (ip.StartsWith(InvalidIpPrefix))
                        {
                            continue;
                        }
                        addrList.Add(ipAddr.Address.ToString());
                    }
                }
            }
            return addrList;
        }
    }
}
