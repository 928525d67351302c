/*
 * Sends one KDS task's text to a kitchen display over a pooled socket and records the outcome in
 * the task's history. It waits for a reply that must contain "receiveSuccess". Each failure
 * increments the history's TryCounter and asks the queue to retry after a delay, until the eighth
 * failure ends the task. Every completed attempt persists the history status and invokes the
 * task's callback. An unexpected exception is logged and retried without touching the history.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using System;
using System.Net.Sockets;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// KDS提交内容任务
    /// </summary>
    internal class KdsSendTask : BaseTask
    {
        /// <summary>
        /// Used both as the socket send/receive timeout in milliseconds and as the retry delay
        /// passed to SetFail.
        /// </summary>
        private const int DelayTicks = 10000;
        /// <summary>
        /// Longer retry delay used once the task has failed more than three times.
        /// </summary>
        private const int DelayTicks2 = 15000;
        private KdsTask task;

        /// <summary>
        /// 初始化 KDS提交内容任务 实例
        /// </summary>
        /// <param name="task">KDS打印任务</param>
        public KdsSendTask(KdsTask task)
        {
            this.task = task;
        }

        /// <summary>
        /// It is called after TryCounter has been incremented, so failure counts 1-3 wait
        /// DelayTicks and counts 4-7 wait DelayTicks2. For example, the counter goes from 3 to 4
        /// and GetDelayTicks returns 15000.
        /// </summary>
        private int GetDelayTicks()
        {
            var history = task.History;
            if (history != null)
            {
                if (history.TryCounter > 3)
                {
                    return DelayTicks2;
                }
            }
            return DelayTicks;
        }

        /// <summary>
        /// Only SocketException is turned into a false result; any other exception propagates to
        /// the catch in Execute.
        /// </summary>
        private bool TrySendTask(out string msg)
        {
            try
            {
                return SendTask(out msg);
            }
            catch (SocketException ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Kds服务的端口，默认9000
        /// </summary>
        internal int ServicePort { get; set; }

        /// <summary>
        /// 发送KDS指令，等待返回发送结果
        /// </summary>
        /// <param name="msg">输出参数，发送失败时的说明</param>
        /// <returns>发送是否成功</returns>
        private bool SendTask(out string msg)
        {
            // If the pool cannot connect, msg keeps the pool's explanation and the method falls
            // through to return false.
            using (SocketWrapper sw = SocketPool.GetSocket(task.Address, this.ServicePort, out msg))
            {
                if (sw.IsConnected)
                {
                    var socket = sw.Socket;
                    socket.SendTimeout = DelayTicks;
                    socket.Send(task.KdsContent);

                    // 接收KDS返回消息
                    socket.ReceiveTimeout = DelayTicks;
                    // A single Receive into 50 bytes. The reply is only checked for the
                    // "receiveSuccess" marker, so a longer reply is truncated and a marker split
                    // across reads is not seen.
                    byte[] bytes = new byte[50];
                    var count = socket.Receive(bytes, SocketFlags.None);
                    // Decoded with Encoding.Default, the same encoding KdsTask.KdsContent uses to
                    // encode the request.
                    var result = Encoding.Default.GetString(bytes, 0, count);
                    msg = result;
                    if (result.Contains("receiveSuccess"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <param name="args">参数</param>
        protected internal override void Execute(TaskExecuteArgs args)
        {
            try
            {
                // Ensures History exists, creating and saving a new record if needed, because
                // every branch below writes to it.
                task.CheckInitHistory();
                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.Append("【执行厨打】IP:");
                messageBuilder.Append(task.Address);
                messageBuilder.Append("；内容:");
                messageBuilder.Append(task.Content);
                var time = DateTime.Now;
                KdsExecuteStatus type;
                // On success TryCounter is left unchanged and the status becomes Success.
                if (TrySendTask(out string msg))
                {
                    task.History.Status = KdsSendState.Success;
                    task.History.AddMessage("发送成功。");
                    type = KdsExecuteStatus.Success;
                }
                else
                {
                    // The increment happens before the comparison, so attempts that bring the
                    // counter to 1 through 7 are retried. The attempt that brings it to 8 ends
                    // with FailAndFinished.
                    if (++task.History.TryCounter > 7)
                    {
                        messageBuilder.Append("；已经重试" + task.History.TryCounter.ToString() + "次仍无法发送，转入待重试打印队列！");
                        args.SetFail("重试7次仍无法发送，不再重试");
                        type = KdsExecuteStatus.FailAndFinished;
                    }
                    else
                    {
                        messageBuilder.Append("；重试第");
                        messageBuilder.Append(task.History.TryCounter);
                        messageBuilder.Append("次");
                        args.SetFail(string.Format("重试第{0}次失败。", task.History.TryCounter), GetDelayTicks());
                        type = KdsExecuteStatus.FailAndRetry;
                    }
                    // Both failure branches mark the history Fail and append the socket or pool
                    // message to ErrorMessage.
                    task.History.Status = KdsSendState.Fail;
                    task.History.AddMessage(msg);
                }
                // The update time is stamped before the status is persisted, so the repository
                // sees the latest time.
                task.History.UpdateTime = DateTime.Now;
                task.UpdateHistoryStatus();
                // The callback gets the start time and the message builder. The builder is turned
                // into a string lazily by KdsExecuteEventArgs.Message.
                this.task.ExecuteCallback?.Invoke(new KdsExecuteEventArgs(time, type, messageBuilder, task, this, args));
            }
            catch (Exception ex)
            {
                // This path neither updates the history nor invokes the callback; it only logs and
                // schedules a retry.
                string msg = "发送KDS时，出现未处理的异常";
                LoggerFactory.GetLogger().ErrorAsync(msg, ex);
                args.SetFail(msg, GetDelayTicks());
            }
        }

        /// <summary>
        /// The queue id is derived from the address alone, so all tasks for the same KDS address
        /// get the same queue id.
        /// </summary>
        protected internal override string GetQueueId()
        {
            return "KDS:" + this.task.Address;
        }

        /// <summary>
        /// A human-readable label naming the target address.
        /// </summary>
        protected internal override string GetTaskDesc()
        {
            return string.Format("KDS任务：{0}", this.task.Address);
        }
    }
}
