namespace PeltaLin.Domain.Objects
{
    /// <summary> 
    /// 绑定副终端设备请求
    /// </summary> 
    public class BindVipTypeTerminalDeviceRequestModel : QueryVipTypeTerminalDeviceRequestModel
    {
        /// <summary> 
        /// vip类型，1=QT，2=饿了么，3=美团
        /// </summary> 
        public string vipType { get; set; }
    }
}
