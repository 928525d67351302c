/*
 * Sends a print task's commands to a network printer over a pooled socket. It buffers the outgoing
 * bytes and reads a reply wherever a command expects one. Print asks the subclass's BuildPrintData
 * for the command list and borrows a socket from SocketPool. It may probe once whether the printer
 * answers a return-state command, then writes each command in order and reads and checks replies
 * for state commands. The probe result is kept per instance in supportReturnState and decides
 * later whether return-state commands are skipped. The socket is always released and the elapsed
 * time reported in the finally block.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class NetPrinter : BasePrinter, IPrintProtocoAdapter, IPrintAdapter
    {
        /// <summary>
        /// Cached probe result for this printer: 0 means not probed yet, 1 means it answered the
        /// return-state command, 2 means it did not. Print probes only while this is 0, and it also
        /// sets 2 when a later return-state read fails.
        /// </summary>
        private int supportReturnState;

        #region 构造函数

        /// <summary>
        /// 基于网口的打印机构造函数
        /// </summary>
        public NetPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }

        #endregion 构造函数

        #region 属性

        /// <summary>
        /// 网络打印端口
        /// </summary>
        public int Port { get; protected internal set; }

        /// <summary>
        /// 网络打印机IP地址
        /// </summary>
        public string Address { get; protected internal set; }

        #endregion 属性

        /// <summary>
        /// Only checks that an address is set and the port is not negative. Port 0 passes, and the
        /// printer's reachability is not tested here.
        /// </summary>
        public virtual bool Premise(PrintAction printAction)
        {
            if (string.IsNullOrEmpty(this.Address)) return false;
            if (this.Port < 0) return false;
            return true;
        }

        /// <summary>
        /// Appends an entry shaped like "[TypeName(耗时:cost)]message" to the progress text, with an
        /// empty type name when src is null.
        /// </summary>
        private void AppendString(StringBuilder sb, object src, string append, int cost)
        {
            sb.AppendFormat("[{0}(耗时:{2})]{1}", src== null ? string.Empty : src.GetType().Name, append, cost);
        }

        /// <summary>
        /// Callback handed to SocketPool.CheckConnected. It probes without the return-state
        /// command, so status can't become false and the result is 1 when connected and 0
        /// otherwise.
        /// </summary>
        private static bool SendNop(SocketWrapper socket)
        {
            return SendNop(socket, false) > 0;
        }

        /// <summary>
        /// 发送一个空白字符到打印机
        /// </summary>
        /// <param name="socket">socket接口</param>
        /// <returns>正常返回 0-异常 1-正常；2-REAL字符串不正常</returns>
        private static int SendNop(SocketWrapper socket, bool checkReturnState)
        {
            // Probe commands go through a small 16-byte buffer. A state command forces the pending
            // bytes out before its reply is read with a 10-second timeout.
            if (socket.IsConnected)
            {
                SocketBuffer buffer = new SocketBuffer(socket.Socket, 16);
                var printDatas = BuildNopCommand(checkReturnState);
                bool status = true;
                foreach (var item in printDatas)
                {
                    var bytes = item.GetBytes();
                    if (bytes != null && bytes.Length != 0)
                    {
                        buffer.Write(item.GetBytes());
                    }
                    IPrintStateProtocol stateProtocol = item as IPrintStateProtocol;
                    if (stateProtocol != null)
                    {
                        byte[] results = new byte[stateProtocol.ResponseLength];
                        try
                        {
                            buffer.Read(results, 10000);
                        }
                        catch(SocketException)
                        {
                            // A socket error on the return-state reply only marks the printer as
                            // not answering (result 2). Errors on any other reply propagate to the
                            // caller.
                            if (item is EscPosReturnState)
                            {
                                status = false;
                            }
                            else throw;
                        }
                    }
                }
                buffer.Flush();
                // Result 2 tells the caller the printer is reachable but gave no reply to the
                // return-state command.
                if (!status) return 2;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Lets SocketPool test a connection to address:port within timeout, using the probe
        /// command set.
        /// </summary>
        public static bool CheckConnected(string address, int port, int timeout)
        {
            return SocketPool.CheckConnected(address,  port, timeout, SendNop);
        }

        /// <summary>
        /// Subclasses return true to turn on the one-time return-state probe and the skipping of
        /// return-state commands in Print. The base never probes.
        /// </summary>
        protected virtual bool AllowPrintCheckNop()
        {
            return false;
        }

        /// <summary>
        /// Defaults to true when the task has no document or no common property, otherwise uses the
        /// document's setting. Print uses it only to decide on the 500 ms pause after a successful
        /// send.
        /// </summary>
        protected bool IsCheckPrinterState(PrintTask printTask)
        {
            bool result = true;
            if (printTask.PrintDocument != null && printTask.PrintDocument.CommonProperty != null)
            {
                result = printTask.PrintDocument.CommonProperty.IsCheckPrinterState;
            }
            return result;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="queue">打印任务队列</param>
        /// <param name="printTask">打印任务</param>
        /// <param name="msg">打印过程信息</param>
        /// <returns></returns>
        public virtual bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            // The base BuildPrintData returns an empty array, so unless a subclass supplies
            // commands the task fails here before any socket is taken.
            var printDatas = this.BuildPrintData(printTask);
            if (printDatas == null || printDatas.Length == 0)
            {
                msg = "打印协议未正常准备！";
                LoggerFactory.GetLogger().ErrorAsync(string.Format("打印协议未正常准备！{0}", GetPrintAdapterId()));
                return false;
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("[start:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
            StringBuilder sbCost = new StringBuilder();
            SocketWrapper socket = null;
            bool isError = false;
            // Resolved before the try block because the finally block reports the elapsed time to
            // it on every path out.
            var repository = ObjectsContainer.GetObject<IPrintTaskRepository>(false);
            var tick = Environment.TickCount;
            // The check-status count is cleared now and kept in clearStatus. A delayed retry below
            // restores it through RestoreCheckStatusTimes.
            var clearStatus = printTask.ClearCheckStatusTimes();
            // Set once a main-data command reports its data as received. After that, a later
            // exception still returns true.
            bool ignoreError = false;

            try
            {
                string socketDump;
                socket = SocketPool.GetSocket(this.Address, this.Port, out socketDump);
                sb.Append(socketDump);

                // The probe runs while the result is unknown, before any task data is written on
                // this socket. A result of 0 (socket not connected) leaves the result unknown, so
                // the next task probes again.
                if (AllowPrintCheckNop() && supportReturnState == 0)
                {
                    supportReturnState = SendNop(socket, true);
                    if (supportReturnState == 2)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(string.Format("[NetPrinter.Print]打印机（IP：{0}:{1}）不支持ReturnState的响应。", this.Address, this.Port));
                    }
                    else if (supportReturnState == 1)
                    {
                        LoggerFactory.GetLogger().InfoAsync(string.Format("[NetPrinter.Print]打印机（IP：{0}:{1}）支持ReturnState的响应。", this.Address, this.Port));
                    }
                }
                // If the pooled socket is not connected, nothing is sent and the method falls
                // through to return false after the finally block.
                if (socket.IsConnected)
                {
                    SocketBuffer buffer = new SocketBuffer(socket.Socket, 512);
                    int sleep = 0;
                    foreach (var item in printDatas)
                    {
                        // For printers known not to answer, the return-state command is skipped
                        // after a 500 ms pause. The next status read without its own wait time
                        // then gets an extra 5000 ms.
                        if (AllowPrintCheckNop() && supportReturnState == 2 && item is EscPosReturnState)
                        {
                            LoggerFactory.GetLogger().InfoAsync(string.Format("[NetPrinter.Print]打印机（IP：{0}:{1}）跳过对ReturnState的验证。", this.Address, this.Port));
                            sbCost.Append("Skip EscPosReturnState;");
                            Thread.Sleep(500);
                            sleep = 5000;
                            continue;
                        }
                        bool c;
                        byte[] printItemData = null;
                        // A command that throws while building its bytes is logged and skipped
                        // rather than aborting the whole task.
                        try
                        {
                            printItemData = item.GetBytes();
                            c = true;
                        }
                        catch(Exception ex)
                        {
                            c = false;
                            LoggerFactory.GetLogger().ErrorAsync(string.Format("[NetPrinter.Print]生成指令“{0}”的打印数据异常，先跳过继续打印。", item.GetType()), ex);
                        }
                        if (c)
                        {
                            // sbCost collects command names and read times, such as
                            // "TypeName(120);", and is written to the log only when an exception
                            // occurs.
                            sbCost.Append(item.GetType()?.Name?.ToString());
                            if (printItemData != null && printItemData.Length != 0)
                            {
                                buffer.Write(item.GetBytes());
                            }

                            IPrintMainDataProtocol mainDataProtocol = item as IPrintMainDataProtocol;
                            if (mainDataProtocol != null && mainDataProtocol.IsMainDataSent)
                            {
                                printTask.IsMainDataSent = true;
                            }

                            IPrintStateProtocol stateProtocol = item as IPrintStateProtocol;
                            if (stateProtocol != null)
                            {
                                byte[] results = new byte[stateProtocol.ResponseLength];
                                var waitTime = item as IPrintStateWaitTime;
                                int start = Environment.TickCount;
                                // Commands with their own wait time use it. A socket error there
                                // on a return-state command switches the cached result to 2, so
                                // later tasks skip it, and this task ends as printed.
                                if (waitTime != null)
                                {
                                    try
                                    {
                                        buffer.Read(results, waitTime.WaitMilliseconds);
                                    }
                                    catch (SocketException ex)
                                    {
                                        if (item is EscPosReturnState)
                                        {
                                            LoggerFactory.GetLogger().ErrorAsync(string.Format("[NetPrinter.Print]等待EscPosReturnState（IP：{0}:{1}）指令异常(耗时：{2}ms): {3}", this.Address, this.Port, Environment.TickCount - start, ex.Message), ex);
                                            this.supportReturnState = 2;
                                            LoggerFactory.GetLogger().ErrorAsync(string.Format("[NetPrinter.Print]打印机（IP：{0}:{1}）关闭ReturnState指令的发送。", Address, Port));
                                            sb.AppendFormat("EscPosReturnState Timeout:{0};", (Environment.TickCount - start));
                                            sb.AppendFormat("[end:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
                                            msg = sb.ToString();
                                            return true;
                                        }
                                        else throw;
                                    }
                                }
                                else
                                {
                                    // Without a command wait time, the read timeout grows with the
                                    // task's retry count: 3000 ms on the first try, 5000 ms on the
                                    // second and 10000 ms from the third on. It is raised by any
                                    // 5000 ms left from a skipped return-state command, so retry 1
                                    // after a skip waits 10000 ms.
                                    if (printTask.RetryTimes < 3)
                                    {
                                        int i;
                                        switch(printTask.RetryTimes)
                                        {
                                            case 0:
                                                i = 3000;
                                                break;
                                            case 1:
                                                i = 5000;
                                                break;
                                            default:
                                                i = 10000;
                                                break;
                                        }
                                        if (sleep > 0)
                                        {
                                            i += sleep;
                                            sleep = 0;
                                        }
                                        buffer.Read(results, i);
                                    }
                                    else
                                    {
                                        buffer.Read(results, 10000);
                                    }
                                }
                                int cost = Environment.TickCount - start;
                                sbCost.AppendFormat("({0})", cost);
                                // CheckState turns the raw reply into a state and an optional
                                // message. Commands flagged IsIgnoreCheck only record the message
                                // and never stop the task.
                                var print = stateProtocol.CheckState(results, out CheckPrinterStateMessage message);
                                var stateChecker = item as IPrintStateChecker;
                                if (stateChecker != null && stateChecker.IsIgnoreCheck)
                                {
                                    if (message != null) AppendString(sb, item, message.Message, cost);
                                }
                                else
                                {
                                    // Warning is recorded and printing continues with the next
                                    // command. Any other non-Success state ends the task with
                                    // false, first restoring the check-status count with the
                                    // command's retry delay when it asks for one.
                                    if (print != EscPosReturnStateEnum.Success)
                                    {
                                        if (message != null)
                                        {
                                            AppendString(sb, item, message.Message, cost);
                                            LoggerFactory.GetLogger().ErrorAsync("打印出错，Msg:" + message.Message);
                                        }
                                        else
                                        {
                                            AppendString(sb, item, "打印出错，未知错误类型！", cost);
                                            LoggerFactory.GetLogger().ErrorAsync("打印出错，未知错误类型！");
                                        }
                                        if (print == EscPosReturnStateEnum.Warning)
                                        {
                                            continue;
                                        }
                                        var delayRetry = item as IPrintDelayRetry;
                                        if (delayRetry != null && delayRetry.NextRetryMilliseconds > 0)
                                        {
                                            printTask.RestoreCheckStatusTimes(clearStatus, delayRetry.NextRetryMilliseconds);
                                        }
                                        sb.AppendFormat("[end:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
                                        msg = sb.ToString();
                                        return false;
                                    }
                                    else if (message != null)
                                    {
                                        AppendString(sb, item, message.Message, cost);
                                    }
                                }
                                // Confirmed receipt of the main data means a later exception will
                                // not turn this print into a failure.
                                if (mainDataProtocol != null && mainDataProtocol.IsSuccessReceived)
                                {
                                    ignoreError = true;
                                }
                            }
                            sbCost.Append(";");
                        }
                    }
                    // The last buffered bytes go out before success is reported.
                    buffer.Flush();
                    sb.AppendFormat("[end:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
                    msg = sb.ToString();
                    // The 500 ms pause only happens when printer-state checking is on for the
                    // task, which is the default.
                    if (IsCheckPrinterState(printTask))
                    {
                        Thread.Sleep(500);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The message records the retry count. If main data was already confirmed as
                // received, the error is logged but the print still counts as done.
                isError = true;
                sb.AppendFormat("网络打印出错啦！已执行请求（尝试次数：{0}）", printTask.RetryTimes);
                LoggerFactory.GetLogger().ErrorAsync(string.Format("{0}：{1}", sb.ToString(), sbCost.ToString()), ex);
                if (ignoreError)
                {
                    sb.AppendFormat("[end:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
                    msg = sb.ToString();
                    return true;
                }
            }
            finally
            {
                // Release gets true on error or when the queue reports no other task besides this
                // one. The milliseconds since the call started go to the repository on every exit.
                if (socket != null) socket.Release(isError || !queue.HasOtherTask(printTask));
                var cost = Environment.TickCount - tick;
                repository.ReportTaskExecuteTime(cost);
            }
            // Reached when the socket was not connected or when an exception occurred before main
            // data was confirmed.
            sb.AppendFormat("[end:{0}]", DateTime.Now.ToString("HH:mm:ss:fff"));
            msg = sb.ToString();
            return false;
        }
        /// <summary>
        /// The type's full name, address and port are joined with no separator to form the
        /// identifier.
        /// </summary>
        public override string GetPrintAdapterId()
        {
            // 协议
            //  IP
            //  端口
            return this.GetType().FullName + this.Address + this.Port.ToString();
        }

        public virtual IPrintProtocol[] GetCheckPrinterStateCommand()
        {
            return new IPrintProtocol[0];
        }

        public virtual IPrintProtocol[] BuildPrintData(byte[] printData)
        {
            return new IPrintProtocol[0];
        }

        /// <summary>
        /// Returns no commands in the base, which makes Print fail with the "打印协议未正常准备" message.
        /// </summary>
        public virtual IPrintProtocol[] BuildPrintData(PrintTask task)
        {
            return new IPrintProtocol[0];
        }

        /// <summary>
        /// Builds the probe: three fixed ESC/POS commands, plus a return-state command at the end
        /// when checkReturnState is set, so its reply is the last one read.
        /// </summary>
        private static IPrintProtocol[] BuildNopCommand(bool checkReturnState)
        {
            var items = new IPrintProtocol[]
            {
                new EscPosSendRealTimeStatus(2),
                new EscPosSelectCharacterSize(0),
                new EscPosSelectOrCancelBoldModel(0)
            };
            if (checkReturnState)
            {
                var i = items.Length;
                Array.Resize<IPrintProtocol>(ref items, i + 1);
                items[i] = new EscPosReturnState(1);
            }
            return items;
        }
    }
}
