using Newtonsoft.Json;
using System.Security.Cryptography;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// 处理结果返回值封装
    /// </summary>
    public class XpResult<T>
    {
        /// <summary>
        /// 成功-Msg的值
        /// </summary>
        public const string RESPONSE_OK = "ok";
        /// <summary>
        /// 离线-Msg的值
        /// </summary>
        public const string RESPONSE_OFFLINE = "PRINTER_NOT_REGISTER";
        /// <summary>
        /// 处理结果码 0:成功 1:失败 -1:系统错误	
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <summary>
        /// The defaults mean success. Newtonsoft leaves properties missing from a reply at these
        /// values, so a reply without msg reads as success in OnPrint.
        /// </summary>
        public XpResult()
        {
            Code = 0;
            Msg = RESPONSE_OK;
        }

        /// <summary>
        /// 处理结果描述
        /// </summary>
        [JsonProperty("msg")]
        public string Msg { get; set; }
        /// <summary>
        /// 结果数据 data
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }

        [JsonProperty("serverExecutedTime")]
        public long ServerExecutedTime { get; set; }

    }
}
