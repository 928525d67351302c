/*
 * Real-time status check sent as DLE EOT n and answered with one byte, which CheckState maps to a
 * PrinterState and a Success, Warning or Failed result. N picks the status group. For N from 1 to
 * 5, a fixed list of bits is tested in order and the first one set decides the result. Any other
 * N, or a byte with none of those bits set, gives Normal and Success. A shaft-open result also
 * sets a 10-second retry delay exposed through IPrintDelayRetry. The delay and IsIgnoreCheck are
 * explicit interface members, reachable only through those interfaces.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosSendRealTimeStatus : EscPosCommand, IPrintStateProtocol, IPrintProtocol, IPrintStateChecker, IPrintDelayRetry
    {
        /// <summary>
        /// Delay in milliseconds (10,000) reported after a shaft-open status.
        /// </summary>
        private const int CT_NextWaiting = 10 * 1000;

        /// <summary>
        /// Status group to query; the initializer and both constructors default it to 2.
        /// </summary>
        public byte N
        {
            get;
            set;
        } = 2;

        //使指定的检测 立即发送一个状态，而不会触发写入。 
        private bool isIgnoreCheck;
        /// <summary>
        /// Defaults: N is 2 and IsIgnoreCheck is false.
        /// </summary>
        public EscPosSendRealTimeStatus(byte n = 2)
		{
            this.isIgnoreCheck = false;
			this.N = n;
		}
        /// <summary>
        /// Same as the other constructor, but lets the caller set IsIgnoreCheck.
        /// </summary>
        public EscPosSendRealTimeStatus(bool isIgnoreCheck, byte n = 2)
        {
            this.isIgnoreCheck = isIgnoreCheck;
            this.N = n;
        }

        /// <summary>
        /// The caller reads exactly one status byte per query.
        /// </summary>
        public int ResponseLength
        {
            get { return 1; }
        }

        //后续的延时（单位毫秒）
        private int nextRetryMilliseconds;

        /// <summary>
        /// Set only by the constructor; this class does nothing else with it.
        /// </summary>
        bool IPrintStateChecker.IsIgnoreCheck
        {
            get
            {
                return isIgnoreCheck;
            }
        }

        /// <summary>
        /// Stays 0 until a shaft-open result in the N 2 or N 5 branch sets it; after that it
        /// remains 10,000 for later checks on this instance.
        /// </summary>
        int IPrintDelayRetry.NextRetryMilliseconds
        {
            get
            {
                return nextRetryMilliseconds;
            }
        }

        /// <summary>
        /// Only response[0] is examined, and N must match the value that was sent because bit
        /// meanings differ per group. An empty response gives Failed with Unknown.
        /// </summary>
        public EscPosReturnStateEnum CheckState(byte[] response, out CheckPrinterStateMessage message)
        {
            if (response.Length < 1)
            {
                message = new CheckPrinterStateMessage()
                {
                    PrinterState = PrinterState.Unknown,
                    Message = "打印机未返回任何状态！"
                };
                return EscPosReturnStateEnum.Failed;
            }

            var state = response[0];
            // Group 1 tests 8 (Offline), then 32, then 64. For example, 0x12 passes as Normal and
            // 0x1A fails as Offline.
            if (N == 1)
            {
                if ((state & 8) == 8)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.Offline,
                        Message = string.Format("脱机！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 32) == 32)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.OnlineErrorRecovery,
                        Message = string.Format("等待联机错误恢复！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 64) == 64)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.Feed,
                        Message = string.Format("正在通过按键进纸！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }
            }
            else if (N == 2)
            {
                // Group 2 tests 4 first, and this is the only test in the group that sets the
                // retry delay. For example, 0x16 gives ShaftOpened.
                if ((state & 4) == 4)
                {
                    nextRetryMilliseconds = CT_NextWaiting;
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.ShaftOpened,
                        Message = string.Format("压轴已打开！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 8) == 8)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.Feed,
                        Message = string.Format("正在通过按键进纸！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 32) == 32)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.PaperRunOut,
                        Message = string.Format("打印纸用完，停止打印！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 64) == 64)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.Error,
                        Message = string.Format("打印机发生错误！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }
            }
            else if (N == 3)
            {
                // Group 3 maps bits 4, 8, 32 and 64 to mechanical, cutter-position, unrecoverable
                // and recoverable errors, in that priority.
                if ((state & 4) == 4)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.MechanicalError,
                        Message = string.Format("发生机械错误！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 8) == 8)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.CutterPositionError,
                        Message = string.Format("切刀位置错误！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 32) == 32)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.UnrecoverableError,
                        Message = string.Format("出现不可恢复错误！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 64) == 64)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.RecoverableError,
                        Message = string.Format("出现可恢复错误！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }
            }
            else if (N == 4)
            {
                // Group 4 tests bit pairs: both 4 and 8 give a Warning, and both 32 and 64 give
                // PaperRunOut. For example, 0x0C warns, 0x60 fails and 0x04 alone passes.
                if ((state & 12) == 12)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.PaperWillRunOut,
                        Message = string.Format("纸将尽传感器检测到纸将用尽！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Warning;
                }

                if ((state & 96) == 96)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.PaperRunOut,
                        Message = string.Format("缺纸传感器检测到打印机缺纸！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }
            }
            else if (N == 5)
            {
                // Group 5 tests every bit from 1 up to 128, so the lowest set bit wins. For
                // example, 0x06 gives ShaftOpened with the retry delay rather than PaperRunOut.
                if ((state & 1) == 1)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.Offline,
                        Message = string.Format("打印机电压过高！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 2) == 2)
                {
                    nextRetryMilliseconds = CT_NextWaiting;
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.ShaftOpened,
                        Message = string.Format("打印机压轴打开！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 4) == 4)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.PaperRunOut,
                        Message = string.Format("打印机缺纸！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 8) == 8)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.TemperatureOver,
                        Message = string.Format("打印头温度过高！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 16) == 16)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.PaperJam,
                        Message = string.Format("打印机卡纸！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 32) == 32)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.CutterError,
                        Message = string.Format("打印机切刀错误！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                // In this group, bit 64 reports PaperWillRunOut as Failed rather than as a
                // Warning.
                if ((state & 64) == 64)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.PaperWillRunOut,
                        Message = string.Format("打印机纸将尽！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }

                if ((state & 128) == 128)
                {
                    message = new CheckPrinterStateMessage()
                    {
                        PrinterState = PrinterState.NotPickUpPaper,
                        Message = string.Format("打印机检测到用户未取纸！[{0}]", state)
                    };
                    return EscPosReturnStateEnum.Failed;
                }
            }

            // Reached for N outside 1 to 5 or when none of the tested bits is set;
            // nextRetryMilliseconds keeps its previous value.
            message = new CheckPrinterStateMessage()
            {
                PrinterState = PrinterState.Normal,
                Message = "返回成功状态：" + state.ToString()
            };
            return EscPosReturnStateEnum.Success;
        }

        public override byte[] GetBytes()
        {
            // DLE EOT n: 0x10 and 0x04, followed by the group number.
            return new byte[] { 0x10, 0x04, this.N };
        }
    }
}
