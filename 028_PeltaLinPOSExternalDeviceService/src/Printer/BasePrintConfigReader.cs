/*
 * Default IPrintConfigReader. Its ESC/POS response-timeout lookup ignores the address, port, task
 * and command and returns null. Subclasses can override the virtual method to supply a timeout in
 * milliseconds.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class BasePrintConfigReader : IPrintConfigReader
    {
        /// <summary>
        /// 读取EscPos响应状态超时配置
        /// </summary>
        /// <param name="ipAddress">打印机IP地址</param>
        /// <param name="port">打印机端口</param>
        /// <param name="task">打印任务</param>
        /// <param name="command">打印协议命令</param>
        /// <returns>超时时间(毫秒)，null表示使用默认值</returns>
        public virtual int? ReadEscPosCommandResponseTimeout(string ipAddress, int port, PrintTask task, IPrintProtocol command)
        {
            // 默认实现返回null，让调用方使用默认超时时间
            return null;
        }
    }
}
