/*
 * Holds one process-wide IPrintConfigReader in a static field and routes ESC/POS response-timeout
 * lookups to it. Until Initialize is called, or after it is called with null, lookups use a
 * BasePrintConfigReader, which returns null so callers apply their own default. Each Initialize
 * call replaces the reader for all later lookups.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public static class PrintConfigManager
    {
        private static IPrintConfigReader configReader;
        private static readonly IPrintConfigReader defaultConfigReader = new BasePrintConfigReader();

        /// <summary>
        /// 初始化配置管理器
        /// </summary>
        /// <param name="printConfigReader">配置读取器实现</param>
        public static void Initialize(IPrintConfigReader printConfigReader)
        {
            configReader = printConfigReader;
        }

        /// <summary>
        /// 读取EscPos响应状态超时配置
        /// </summary>
        /// <param name="ip">打印机IP</param>
        /// <param name="port">打印机端口</param>
        /// <param name="task">打印任务</param>
        /// <param name="command">打印协议命令</param>
        /// <returns>超时时间(毫秒)，null表示未配置</returns>
        public static int? ReadEscPosReturnStateTimeout(string ip, int port, PrintTask task, IPrintProtocol command)
        {
            // 使用配置读取器或默认实现
            IPrintConfigReader reader = configReader ?? defaultConfigReader;
            return reader.ReadEscPosCommandResponseTimeout(ip, port, task, command);
        }
    }
}
