/*
 * Extends a print adapter with protocol-level output. It can supply status-query commands and
 * build command sequences from raw bytes or from a print task.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印协议适配器
    /// 目前支持同时支持打印和检查打印机状态的操作
    /// 如果非此类型的打印适配器，那么就是直接打印数据，而没有检查打印机状态的动作。
    /// </summary>
    public interface IPrintProtocoAdapter : IPrintAdapter
    {
        /// <summary>
        /// 返回一组查询状态码的字节数组 
        /// 返回的字节数组对应的响应字节数为一个字节，一般为6
        /// 也可能不止6个
        /// 可能会为null
        /// </summary>
        IPrintProtocol[] GetCheckPrinterStateCommand();

        /// <summary>
        /// Each returned protocol is serialized to bytes through GetBytes.
        /// </summary>
        IPrintProtocol[] BuildPrintData(byte[] printData);


        IPrintProtocol[] BuildPrintData(PrintTask task);
    }
}
