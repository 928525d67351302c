using System;

using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 主机注册请求模型
    /// </summary>
    [Serializable]
    class HostRegisterRequestModel : BaseApiModel
    {
        /// <summary>
        /// 主机IP
        /// </summary>
        public string ipList { get; set; }
        /// <summary>
        /// 主机端口号
        /// </summary>
        public int port { get; set; }

        /// <summary>
        /// 主机设备号
        /// </summary>
        public string deviceUid { get; set; }

        /// <summary>
        /// 主机版本
        /// </summary>
        public string clientVersion { get; set; }

        /// <summary>
        /// 是否搜索替换，则取服务器中当前请求IP列表的主机替换，如果为调用注册接口则不需要替换，如果为修改主机IP请求则替换
        /// </summary>
        public bool isReplace { get; set; }
    }
}
