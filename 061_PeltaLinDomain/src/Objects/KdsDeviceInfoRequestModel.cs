namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// BrowserCall传入的DeviceInfo请求参数实体
    /// </summary>
    public class KdsDeviceInfoRequestModel : BaseApiModel
    {
        /// <summary>
        /// 主打mac地址
        /// </summary>
        public string deviceId { get; set; }
        
        /// <summary>
        /// 终端类型KDS,POS
        /// </summary>
        public string deviceType { get; set; }
        
        /// <summary>
        /// 若是POS注册则为客户端ip地址
        /// </summary>
        public string deviceIp { get; set; }
        
        /// <summary>
        /// 若KDS注册，则POS的ip地址
        /// </summary>
        public string targetDeviceIp { get; set; }
    }
}
