using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GP;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// |第N 字节返回 1打印机状态,
    /// | 返回 1 表示正常, 0 表示不正常
    /// | bit     类型        |值   |             状态
    /// | 0    未定义
    /// | 1    打印头       | 一致  | 合盖状态:0 表示打印机处于合盖状态， 1 表示打印机打开开盖状态。
    /// | 2    缺纸         | 0    | 打印机缺纸状态 : 0 表示卷纸传感器探测到缺纸，打印机无法打印。1 表示打印机纸。
    /// | 3    脱机         | 0    |将打印机的在线状态设定为脱机时返回 3 ；打印机的在线状态返回 0 .
    /// | 4    自动恢复      | 0  | 发生某些错误后变为不可自动恢复时返回 4 ; 发生错误后自动恢复
    /// | 5    供电电压异常  | 0  | 电源异常返回为 0
    /// | 6    缺纸状态      | 0  | 打印机缺纸状态为 0
    /// | 7    未定义
    /// </summary>
    public class EscPosReturnState : EscPosCommand, IPrintStateProtocol
    {
        /// <summary>
        /// 状态码, 有2种取值, 1 / 4
        /// 1 : 打印机状态码
        /// 4 : 脱机响应状态码
        /// </summary>
        public byte N { get; set; } = 1;

        /// <param name="n">状态码, 有2种取值, 1 / 4 
        ///                       1: 打印机状态码
        ///                       4: 脱机响应状态码</param>
        public EscPosReturnState(byte n = 1)
        {
            this.N = n;
        }

        /// <summary>
        /// The printer answers GS r with exactly one status byte.
        /// </summary>
        public int ResponseLength
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// 状态码第1bit ~ 第2bit 都为1时: 打印纸将尽
        /// 状态码第3bit ~ 第4bit 都为1时: 缺纸
        /// </summary>
        public EscPosReturnStateEnum CheckState(byte[] response, out CheckPrinterStateMessage message)
        {
            // An empty reply is reported as Failed with the state Unknown. A null response throws.
            if (response.Length < 1)
            {
                message = new CheckPrinterStateMessage()
                {
                    PrinterState = PrinterState.Unknown,
                    Message = "返回状态：打印机未返回任何状态！"
                };
                return EscPosReturnStateEnum.Failed;
            }

            var responseBits = response[0];
            // The near-end check, where bits 0 and 1 are both set (mask 0x03), applies only when the
            // paper-end bits are not both set. So a byte with 0x0F reports an out-of-paper failure.
            if ((responseBits & 0x03) == 3 && (responseBits & 0x0C) != 12)
            {
                message = new CheckPrinterStateMessage()
                {
                    PrinterState = PrinterState.PaperWillRunOut,
                    Message = "返回状态：打印纸将尽！"
                };
                return EscPosReturnStateEnum.Warning;
            }
            else if ((responseBits & 0x0C) == 12)
            {
                message = new CheckPrinterStateMessage()
                {
                    PrinterState = PrinterState.PaperRunOut,
                    Message = "返回状态：打印纸缺纸！"
                };
                return EscPosReturnStateEnum.Failed;
            }
            message = new CheckPrinterStateMessage()
            {
                PrinterState = PrinterState.Normal
            };
            return EscPosReturnStateEnum.Success;
        }

        public override byte[] GetBytes()
        {
            // Sends GS r n. n 1 asks for the paper status, and n 4 is the other documented value.
            return new byte[] { 0x1D, 0x72, this.N };
        }
    }
}
