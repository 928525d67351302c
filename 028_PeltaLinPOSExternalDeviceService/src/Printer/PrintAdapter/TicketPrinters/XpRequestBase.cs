using Newtonsoft.Json;
using System.Security.Cryptography;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// HTTP接口基类
    /// </summary>
    public class XpRequestBase
    {
        /// <summary>
        /// InitRequest fills all four fields before every call. The JSON names are lowercase as set
        /// by the attributes.
        /// </summary>
        [JsonProperty("user")]
        public string User { get; set; }
        /// <summary>
        /// 时间戳 单位:秒 尽量保证和服务器时间相差不大
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }
        /// <summary>
        /// 加密 sha1(USER， USERKEY，timestamp） 签名格式:USER+USERKEY+timestamp 加密后字母小写
        /// </summary>
        [JsonProperty("sign")]
        public string Sign { get; set; }
        /// <summary>
        /// 调试模式 传入DEBUG=1调试模式开启2.0会返回更详细的信息 只能开发版用,正式版用不了
        /// </summary>
        [JsonProperty("debug")]
        public string Debug { get; set; }
    }
}
