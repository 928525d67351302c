/*
 * Status query sent as GS r n. The caller expects one reply byte within 30 seconds and classifies
 * it through CheckState. A Success result sets IsSuccessReceived to true and nothing here resets
 * it, so the instance keeps reporting success once any check has passed. IsMainDataSent is always
 * false.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosReturnState : EscPosCommand, IPrintStateProtocol, IPrintProtocol, IPrintStateWaitTime, IPrintMainDataProtocol
    {
        private bool isSuccessReceived = false;

        public byte N
        {
            get;
            set;
        } = 1;

        /// <summary>
        /// N selects which status GS r returns; both the initializer and the default argument give
        /// 1.
        /// </summary>
        public EscPosReturnState(byte n = 1)
        {
            this.N = n;
        }

        /// <summary>
        /// One status byte is expected per query.
        /// </summary>
        public int ResponseLength
        {
            get { return 1; }
        }

        /// <summary>
        /// The caller waits up to 30,000 ms for that byte.
        /// </summary>
        public int WaitMilliseconds
        {
            get { return 30 * 1000; }
        }

        public bool IsMainDataSent
        {
            get
            {
                return false;
            }
        }

        public bool IsSuccessReceived
        {
            get
            {
                return isSuccessReceived;
            }
        }

        /// <summary>
        /// Only response[0] is read; an empty response fails with Unknown.
        /// </summary>
        public EscPosReturnStateEnum CheckState(byte[] response, out CheckPrinterStateMessage message)
        {
            if (response.Length < 1)
            {
                message = new CheckPrinterStateMessage()
                {
                    PrinterState = POSExternalDeviceServiceFramework.Printer.PrintProtocols.PrinterState.Unknown,
                    Message = "返回状态：打印机未返回任何状态！"
                };
                return EscPosReturnStateEnum.Failed;
            }

            // Examples: 0x03 gives a near-end Warning, 0x0C or 0x0F gives Failed with PaperRunOut,
            // and 0x01 or 0x04 passes as Normal.
            var state = response[0];
            // Paper near-end is checked before paper-out, but a byte with both bit pairs set
            // is reported as paper-out.
            if ((state & 0x03) == 0x03 && (state & 0x0C) != 0x0C)
            {
                message = new CheckPrinterStateMessage()
                {
                    PrinterState = POSExternalDeviceServiceFramework.Printer.PrintProtocols.PrinterState.PaperWillRunOut,
                    Message = String.Format("返回状态：打印纸将尽！({0})", state)
                };
                return EscPosReturnStateEnum.Warning;
            }

            if ((state & 0x0C) == 0x0C)
            {
                message = new CheckPrinterStateMessage()
                {
                    PrinterState = POSExternalDeviceServiceFramework.Printer.PrintProtocols.PrinterState.PaperRunOut,
                    Message = String.Format("返回状态：打印纸缺纸！({0})", state)
                };
                return EscPosReturnStateEnum.Failed;
            }

            message = new CheckPrinterStateMessage()
            {
                PrinterState = POSExternalDeviceServiceFramework.Printer.PrintProtocols.PrinterState.Normal,
                Message = String.Format("返回成功状态：{0}", state)
            };
            // Set only on this path; Warning and Failed leave it unchanged.
            isSuccessReceived = true;
            return EscPosReturnStateEnum.Success;
        }

        public override byte[] GetBytes()
        {
            return new byte[] { GS, (byte)'r', this.N };
        }
    }
}
