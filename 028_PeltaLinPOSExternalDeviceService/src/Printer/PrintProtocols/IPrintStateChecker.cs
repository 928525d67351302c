namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    /// <summary>
    /// 协议打印状态检查
    /// </summary>
    public interface IPrintStateChecker
    {
        /// <summary>
        /// 是否忽略检查打印机状态
        /// </summary>
        bool IsIgnoreCheck { get; }
    }
}
