namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    /// <summary>
    /// 表示协议是主数据
    /// </summary>
    public interface IPrintMainDataProtocol
    {
        /// <summary>
        /// 主要数据是否已发送
        /// </summary>
        bool IsMainDataSent { get; }
    }
}
