/*
 * Two small network checks: whether a host and port answer within a timeout, and the first local
 * adapter address.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.HostService
{
    class NetWorkHelper
    {
        /// <summary>
        /// 是否处于局域网内
        /// </summary>
        /// <param name="hostname">主机名或IP</param>
        /// <param name="port">主机端口</param>
        /// <param name="connectTimeout">连接超时时间</param>
        /// <returns></returns>
        internal static bool IsLANWork(string hostname, int port, int connectTimeout)
        {
            bool result = false;
            // An empty host name skips the check, and any exception from NetPrinter.CheckConnected
            // is swallowed, so both cases report false, meaning not reachable.
            try
            {
                if(!string.IsNullOrEmpty(hostname))
                    result = NetPrinter.CheckConnected(hostname, port, connectTimeout);
            }
            catch 
            {
            }
            return result;
        }

        /// <summary>
        /// 可用IP
        /// </summary>
        /// <returns></returns>
        public static string GetFirstIP()
        {
            List<string> list = NetHelper.GetLocalAdapterIPList();
            // A null or empty adapter list returns the literal "Unknown" instead of throwing.
            return (list != null && list.Count > 0) ? list[0] : "Unknown";
        }

       
    }
}
