/*
 * Response shape for a host lookup, with nested cluster entries of the same shape and a helper
 * that splits the comma-separated IP list.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Communication.Host
{
    public class GetHostResponseModel
    {

        public string keydata { get; set; }

        public string hostDeviceId { get; set; }

        public string hostIpList { get; set; }

        public int hostPort { get; set; }

        public bool isOnline { get; set; }

        public IEnumerable<string> GetHostIpList()
        {
            if (hostIpList == null)
            {
                return new string[0];
            }
            // Empty entries are dropped: "ip1,,ip2," yields two addresses.
            return hostIpList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public List<GetHostResponseModel> clusters { get; set; } = new List<GetHostResponseModel>();
    }
}
