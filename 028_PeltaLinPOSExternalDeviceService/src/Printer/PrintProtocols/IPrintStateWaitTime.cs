namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    /// <summary>
    /// 协议打印状态等待时间
    /// </summary>
    public interface IPrintStateWaitTime
    {
        /// <summary>
        /// 获取协议结果等待时间(毫秒)
        /// </summary>        
        int WaitMilliseconds { get; }
    }
}
