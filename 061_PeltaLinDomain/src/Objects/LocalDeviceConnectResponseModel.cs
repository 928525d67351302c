
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Status 2 means success; for any other value, Message explains the failure.
    /// </summary>
    public class LocalDeviceConnectResponseModel
    {
        /// <summary>
        /// 状态码：2成功
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 反馈的错误信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 当前主机设备ID
        /// </summary>
        public string HostDevice { get; set; }
    }
}
