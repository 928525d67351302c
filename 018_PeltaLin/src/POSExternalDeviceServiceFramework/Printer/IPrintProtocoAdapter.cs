namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 针式打印机（并口，串口，USB的打印机模式）
    /// </summary>
    public interface IPrintProtocoAdapter : IPrintAdapter
    {
        /// <summary>
        /// 获取检查打印机状态指令
        /// </summary>
        PrintProtocols.IPrintProtocol[] GetCheckPrinterStateCommand();

        /// <summary>
        /// 构建打印数据
        /// </summary>
        PrintProtocols.IPrintProtocol[] BuildPrintData(byte[] printData);

        /// <summary>
        /// 构建打印数据
        /// </summary>
        PrintProtocols.IPrintProtocol[] BuildPrintData(PrintTask task);
    }
}
