using System;

using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 扩展机注册请求模型
    /// </summary>
    [Serializable]
    public class ExtensionRegisterRequestModel : BaseApiModel
    {
        /// <summary>
        /// 扩展机IP
        /// </summary>
        public string ipList { get; set; }

        /// <summary>
        /// 扩展机设备唯一编码
        /// </summary>
        public string deviceUid { get; set; }

        /// <summary>
        /// 拓展机版本
        /// </summary>
        public string clientVersion { get; set; }
    }
}
