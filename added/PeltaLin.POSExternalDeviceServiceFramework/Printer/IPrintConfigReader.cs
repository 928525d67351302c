using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印配置读取器：按打印机地址和指令读取打印参数
    /// </summary>
    public interface IPrintConfigReader
    {
        /// <summary>
        /// 读取指令应答的超时时间（毫秒）；返回 null 表示使用默认超时
        /// </summary>
        int? ReadEscPosCommandResponseTimeout(string ipAddress, int port, PrintTask task, IPrintProtocol command);
    }
}
