using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    public class CashierSignInRequestModel : BaseApiModel
    {
        /// <summary>
        /// applyErrorReceive is always 1 for a sign-in request unless changed after construction.
        /// </summary>
        public CashierSignInRequestModel()
        {
            applyErrorReceive = 1;
        }

        /// <summary>
        /// 收银员工号
        /// </summary>
        [JsonProperty("cashierJobNumber")]
        public string CashierJobNumber { get; set; }

        /// <summary>
        /// 收银员登录密码
        /// </summary>
        [JsonProperty("cashierPassword")]
        public string CashierPassword { get; set; }

        /// <summary>
        /// 登陆时间
        /// </summary>
        [JsonProperty("loginDatetime")]
        public string LoginDateTime { get; set; }

        /// <summary>
        /// 收银台版本
        /// </summary>
        [JsonProperty("edition")]
        public string Edition { get; set; }

        /// <summary>
        /// 终端设备信息
        /// </summary>
        [JsonProperty("terminalDeviceInfo")]
        public TerminalDeviceInfo TerminalDeviceInfo { get; set; }
    }


    /// <summary>
    /// Property names are lower-case with no JsonProperty attributes, so Newtonsoft.Json writes
    /// them as they stand; renaming one changes the JSON key the server receives.
    /// </summary>
    public class TerminalDeviceInfo
    {
        /// <summary>
        /// 唯一设备标识
        /// </summary>
        public string deviceUid { get; set; }
        /// <summary>
        /// User-Agent:Mozilla/4.0 (MSIE 6.0; Windows NT 5.0; Hotbar 2.0)
        /// </summary>
        public string userAgent { get; set; }
        /// <summary>
        /// 操作系统
        /// </summary>
        public string operationSystem { get; set; }
        /// <summary>
        /// 分辨率
        /// </summary>
        public string resolutionRatio { get; set; }
        /// <summary>
        /// 硬盘大小
        /// </summary>
        public Int64 diskSpace { get; set; }
        /// <summary>
        /// 硬盘品牌
        /// </summary>
        public string diskBrand { get; set; }
        /// <summary>
        /// 硬盘其它信息
        /// </summary>
        public string diskOtherInfo { get; set; }
        /// <summary>
        /// 内存大小(G)
        /// </summary>
        public UInt64 memorySpace { get; set; }
        /// <summary>
        /// 内存品牌
        /// </summary>
        public string memoryBrand { get; set; }
        /// <summary>
        /// 内存其它信息
        /// </summary>
        public string memoryOtherInfo { get; set; }
        /// <summary>
        /// CPU详细信息
        /// </summary>
        public string cpuDetailInfo { get; set; }
        /// <summary>
        /// 摄像头list
        /// </summary>
        public string cameraList { get; set; }
    }
}
