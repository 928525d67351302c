/*
 * Prints a task to a network ticket printer over a pooled TCP socket and follows the printer's
 * four-byte status replies to decide when the job is done or has failed. Print turns on automatic
 * status return, reads the initial status and clears any blocked or error state, sends the
 * rendered commands, then waits for a status that no longer reports printing. Each status word is
 * tested against RongtaPrintResult bit masks, and states that cannot be recovered throw. Print
 * turns any exception into a false result with the command trace in msg.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.Eldeto;
using System;
using System.Net.Sockets;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.Rongta
{
    public class RongtaNetTicketPrinter
        : NetTicketPrinter
    {
        /// <summary>
        /// Returns the commands unchanged and ignores isCheckPrinterState, so no extra commands are
        /// added around the task's own.
        /// </summary>
        protected override IPrintProtocol[] OnBuildPrintData(bool isCheckPrinterState, params IPrintProtocol[] printData)
        {
            return printData;
        }

        /// <summary>
        /// Renders each command and writes it through a 512-byte SocketBuffer. Flush sends whatever
        /// is left, and the total byte count is logged as "[D]n;".
        /// </summary>
        private void SendPrintData(SocketWrapper socket, PrintTask printTask, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            SocketBuffer buffer = new SocketBuffer(socket.Socket, 512, exporter);
            IPrintProtocol[] data = BuildPrintData(printTask);
            int length = 0;
            foreach (var item in data)
            {
                bool isSuccess;
                byte[] content = null;
                try
                {
                    content = item.GetBytes();
                    isSuccess = true;
                }
                catch (Exception ex)
                {
                    // A command that fails to render is logged and skipped, so the rest of the
                    // ticket still prints.
                    isSuccess = false;
                    LoggerFactory.GetLogger().ErrorAsync(string.Format("[NetPrinter.Print]生成指令“{0}”的打印数据异常，先跳过继续打印。", item.GetType()), ex);
                }
                if (isSuccess && content != null && content.Length > 0)
                {
                    buffer.Write(content);
                    length += content.Length;
                }
            }
            buffer.Flush();
            sbMsg.AppendFormat("[D]{0};", length);
        }

        /// <summary>
        /// Writes each byte as two hex digits plus a space, so bytes 0x1B 0x40 become "1B 40 ".
        /// </summary>
        private static void AppendBytesString(StringBuilder sb, byte[] data)
        {
            foreach (byte item in data)
            {
                sb.AppendFormat("{0:X2} ", item);
            }
        }

        /// <summary>
        /// Writes the command with a 10000 ms timeout. exporter and sbMsg may be null, in which
        /// case nothing is recorded.
        /// </summary>
        private static void SendCommand(SocketWrapper socket, IPrintProtocol command, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            var value = command.GetBytes();
            NetPrinterHepler.WriteRaw(socket.Socket, value, 10000);
            if (exporter != null) exporter.Send(value, 0, -1);
            if (sbMsg != null)
            {
                sbMsg.Append("[S]");
                AppendBytesString(sbMsg, value);
                sbMsg.Append(';');
            }
        }

        /// <summary>
        /// One-shot send on its own pooled socket. It returns false without sending when the socket
        /// is not connected.
        /// </summary>
        private static bool SendCommand(string ip, int port, IPrintProtocol command)
        {
            string msg;
            using (var socket = SocketPool.GetSocket(ip, port, out msg))
            {
                if (socket.IsConnected)
                {
                    SendCommand(socket, command, null, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a 4-byte status and packs it big-endian into an int, so bytes 1B 16 0D 0A become
        /// 0x1B160D0A. The read waits up to timeout milliseconds, 15000 by default.
        /// </summary>
        private int ReceiveResultFlag(SocketWrapper socket, StringBuilder sbMsg, SocketDataExporter exporter, int timeout = 15000)
        {
            byte[] data = new byte[4];
            NetPrinterHepler.ReadRaw(socket.Socket, data, timeout);
            exporter.Receive(data, 0, -1);
            sbMsg.Append("[R]");
            AppendBytesString(sbMsg, data);
            sbMsg.Append(';');
            //发送指令后8秒无反馈1B 16 0D 0A为正常
            //接收放弃后，会产生13B19E0D0A
            //存在的纸将尽问题0100 0000  0100 0000  0101 0000  0101 0000
            return (data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3];
        }

        /// <summary>
        /// True only when every bit of value is set in flag, so a combined mask requires all of its
        /// flags together.
        /// </summary>
        private bool ContainFlag(int flag, RongtaPrintResult value)
        {
            return (flag & (int)value) == (int)value;
        }

        /// <summary>
        /// The checks run in this order, so a flag with several error bits reports only the first:
        /// cover open, then paper low, then out of paper.
        /// </summary>
        private void CheckPrintResultError(int flag)
        {
            //0x19 10110 开盖，缺纸，将尽纸 
            if (ContainFlag(flag, RongtaPrintResult.PrinterOpened)) throw new Exception("打印机盖打开！");
            if (ContainFlag(flag, RongtaPrintResult.LowerPaper)) throw new Exception("打印机纸将尽！");
            if (ContainFlag(flag, RongtaPrintResult.NoPager)) throw new Exception("打印机缺纸！");
        }

        /// <summary>
        /// If the status carries an error bit, reads one more status and throws if that one still
        /// has an error. A clean second status returns normally.
        /// </summary>
        private void CheckWaitPrintResultError(SocketWrapper socket, int flag, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            if (ContainFlag(flag, RongtaPrintResult.PrinterOpened)
                || ContainFlag(flag, RongtaPrintResult.LowerPaper)
                || ContainFlag(flag, RongtaPrintResult.NoPager))
            {
                flag = ReceiveResultFlag(socket, sbMsg, exporter);
                CheckPrintResultError(flag);
            }
        }

        /// <summary>
        /// While the Online bit is set, keeps reading statuses and returns the first one without
        /// it. If Online was not set, returns the input flag unchanged.
        /// </summary>
        private int CheckWaitPrintErrorRestore(SocketWrapper socket, int flag, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            if (ContainFlag(flag, RongtaPrintResult.Online))
            {
                do
                {
                    flag = ReceiveResultFlag(socket, sbMsg, exporter);
                } while (ContainFlag(flag, RongtaPrintResult.Online));
            }
            return flag;
        }

        /// <summary>
        /// For a finished clear-forbid state and for an unfinished-print state, sends the matching
        /// clear command and reads the next status. Returns the latest status.
        /// </summary>
        private int CheckCleanForbitFinished(SocketWrapper socket, int flag, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            if (ContainFlag(flag, RongtaPrintResult.CleanForbidFinished))
            {
                SendCommand(socket, EldetoEscPosCleanResultStatus.CreateCleanForbidStatus(), sbMsg, exporter);
                flag = ReceiveResultFlag(socket, sbMsg, exporter);
            }
            if (ContainFlag(flag, RongtaPrintResult.PrintNotFinished))
            {
                SendCommand(socket, EldetoEscPosCleanResultStatus.CreatePrintNotFinished(), sbMsg, exporter);
                flag = ReceiveResultFlag(socket, sbMsg, exporter);
            }
            return flag;
        }

        /// <summary>
        /// Sends the clear-forbid command and keeps reading until a status has CleanForbidFinished
        /// set.
        /// </summary>
        private void RestorePrintStatus(SocketWrapper socket, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            SendCommand(socket, new EldetoEscPosCleanForbidStatus(), sbMsg, exporter);
            int flag = ReceiveResultFlag(socket, sbMsg, exporter);
            //eg: 73404;19D;09463;6007;1193B;396;09D;0119;02;03;02;00;02D;0090;19DC;0318;09463;28677;13B;19E;0D;0A
            //或者    73404;13B;19A;0D;0A  错误信息恢复后才有反馈
            if (!ContainFlag(flag, RongtaPrintResult.CleanForbidFinished))
            {
                do
                {
                    flag = ReceiveResultFlag(socket, sbMsg, exporter);
                } while (!ContainFlag(flag, RongtaPrintResult.CleanForbidFinished));
            }

            // If the printer is still blocked after an error, throws the specific error when one
            // is flagged and a generic one otherwise. Only a status without this bit goes on to be
            // acknowledged.
            if (ContainFlag(flag, RongtaPrintResult.ForbitAfterError))
            {
                CheckPrintResultError(flag);
                throw new Exception("打印机出现未知异常！");
            }
            // The returned status is discarded here, since only the acknowledgement commands are
            // needed.
            CheckCleanForbitFinished(socket, flag, sbMsg, exporter);
        }

        /// <summary>
        /// Handles the first status after auto-return is turned on. A printer blocked after an
        /// error is checked for errors and then restored, and any other state is only acknowledged.
        /// </summary>
        private void ReceiveInitResult(SocketWrapper socket, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            int flag = ReceiveResultFlag(socket, sbMsg, exporter);
            if (ContainFlag(flag, RongtaPrintResult.ForbitAfterError))
            {
                CheckWaitPrintResultError(socket, flag, sbMsg, exporter);
                RestorePrintStatus(socket, sbMsg, exporter);
            }
            else
            {
                CheckCleanForbitFinished(socket, flag, sbMsg, exporter);
            }
        }

        private bool ReceivePrintResult(SocketWrapper socket, StringBuilder sbMsg, SocketDataExporter exporter)
        {
            //舍弃之前，可能出现多个标志位存在的情况 0x0319D0D0A
            //此时，舍弃放弃恢复后，还存在 019D0D0A
            //开始打印，毫无响应的问题
            do
            {

                // A status with the Printing bit is skipped, and the next one is read with a
                // 30-second timeout. The first status without that bit ends the loop.
                int flag = ReceiveResultFlag(socket, sbMsg, exporter, 30000);
                if (ContainFlag(flag, RongtaPrintResult.Printing))
                {
                    continue;
                }
                else
                {
                    // The mask needs both PrintNotFinished and ForbitAfterError. In that case
                    // Online statuses are waited out, and if both bits remain, the printer is
                    // restored.
                    if (ContainFlag(flag, RongtaPrintResult.PrintNotFinished | RongtaPrintResult.ForbitAfterError))
                    {
                        flag = CheckWaitPrintErrorRestore(socket, flag, sbMsg, exporter);
                        if (ContainFlag(flag, RongtaPrintResult.PrintNotFinished | RongtaPrintResult.ForbitAfterError)) RestorePrintStatus(socket, sbMsg, exporter);
                    }
                    break;
                }
            } while (true);
            // Returns true whenever it returns at all. Failures come out as exceptions from the
            // status checks or the socket reads.
            return true;
        }

        /// <summary>
        /// Port 9100 is the usual raw printing port. The call returns false when no connection is
        /// made.
        /// </summary>
        public static bool OpenAutoReturnPrintState(string ip, int port = 9100)
        {
            return SendCommand(ip, port, new EldetoEscPosOpenAutoReturn(true));
        }

        public static bool CloseAutoReturnPrintState(string ip, int port = 9100)
        {
            return SendCommand(ip, port, new EldetoEscPosOpenAutoReturn(false));
        }

        public override bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            bool success = false;
            msg = string.Empty;
            var sbLog = new StringBuilder();
            sbLog.AppendFormat("[start(rongta):{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
            var sbMsg = new StringBuilder();
            SocketDataExporter exporter = new SocketDataExporter();
            try
            {
                // If the pooled socket is not connected, the block is skipped, success stays false
                // and msg keeps whatever GetSocket reported.
                using (var socket = SocketPool.GetSocket(this.Address, this.Port, out msg))
                {
                    if (socket.IsConnected)
                    {

                        //开启自动返回打印状态功能
                        SendCommand(socket, new EscPosOpenOrCloseAutoReturnPrintState(15), sbLog, exporter);
                        //接收初始状态:接收打印机返回的状态信息
                        ReceiveInitResult(socket, sbLog, exporter);
                        // The data goes out only after the initial status has been read and any
                        // blocked state has been cleared.
                        SendPrintData(socket, printTask, sbLog, exporter);
                        // ReceivePrintResult either returns true or throws, so reaching this line
                        // means the printer reported a finished job.
                        bool tempSuccess = ReceivePrintResult(socket, sbLog, exporter);
                        sbLog.Append(tempSuccess ? "[success];" : "[fail];");
                        sbLog.AppendFormat("[end:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
                        msg = sbLog.ToString();
                        success = tempSuccess;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the exchange, including exceptions from the status checks, lands
                // here. msg becomes the command trace, and the log also records the task's retry
                // count.
                exporter.Error(ex.Message);
                sbLog.Append("[error];");
                sbLog.AppendFormat("[end:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
                msg = sbLog.ToString();
                string logMsg = string.Format("【容大定制打印机】网络打印出错啦！（重试次数：{0}，指令路径：{1}）。错误信息：{2}", printTask.RetryTimes, sbLog.ToString(), ex.Message);
                LoggerFactory.GetLogger().ErrorAsync(logMsg, ex);
            }
            finally
            {
            }
            return success;
        }
    }
}
