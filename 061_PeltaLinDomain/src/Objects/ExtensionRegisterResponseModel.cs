/*
 * Models the host and cluster data returned when an extension machine registers or looks up its
 * host. Cluster entries nest the same type, and each model can split its comma-separated IP list.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 扩展机注册请求响应模型
    /// </summary>
    public class ExtensionRegisterResponseModel
    {
        public string keydata;
        public string hostDeviceId;
        public string hostIpList;
        public int hostPort;
        public bool isOnline;
        public IEnumerable<ExtensionRegisterResponseModel> clusters;
        /// <summary>
        /// Splits on commas and drops empty pieces, so "a,,b" yields two entries; spaces are not
        /// trimmed, and a null list yields an empty array.
        /// </summary>
        public IEnumerable<string> GetHostIpList() => hostIpList == null ? new string[0] : hostIpList.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
    }

    public class GetHostResponseModel
    {
        public string keydata { get; set; }

        public string hostDeviceId { get; set; }

        public string hostIpList { get; set; }

        public int hostPort { get; set; }

        public bool isOnline { get; set; }

        public GetHostResponseModel localHost { get; set; }

        /// <summary>
        /// Starts as an empty list, so a fresh instance can be enumerated without a null check
        /// unless something assigns null later.
        /// </summary>
        public List<GetHostResponseModel> clusters { get; set; } = new List<GetHostResponseModel>();

        public IEnumerable<string> GetHostIpList() => hostIpList == null ? new string[0] : hostIpList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public  class GetHostResponseModels
    {
        public List<GetHostResponseModel> hosts = new List<GetHostResponseModel>();
    }
}
