/*
 * Runs one KDS task as a queue task. Each execution makes sure a history record exists and sends
 * the encoded content over a pooled socket to the task's address. An attempt counts as delivered
 * only if the reply contains "receiveSuccess". On failure the history's retry counter is
 * incremented, and the queue is either asked to retry after a delay or, once the counter passes
 * seven, told the attempt is final. The history is updated in the repository after every attempt,
 * and then the task's callback, if set, receives a KdsExecuteEventArgs.
 */
using System;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using System.Net.Sockets;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// 发送KDS队列任务
    /// </summary>
    internal class KdsSendTask : BaseTask
    {
        /// <summary>
        /// Used both as the socket send and receive timeout, where the unit is milliseconds (ten
        /// seconds), and as the normal retry delay handed to SetFail.
        /// </summary>
        const int DelayTicks = 10000;
        const int DelayTicks2 = 15000;

        private KdsTask task;
        public KdsSendTask(KdsTask task)
        {
            this.task = task;
        }

        /// <summary>
        /// Picks the longer retry delay once the history shows more than three tries. TryCounter 4
        /// gives 15000; TryCounter 3, or no history, gives 10000. Execute calls this after
        /// incrementing, so the fourth failure is the first to get 15000.
        /// </summary>
        private int GetDelayTicks()
        {
            var h = task.History;
            return (h != null && h.TryCounter > 3) ? DelayTicks2 : DelayTicks;
        }

        /// <summary>
        /// KDS默认的端口号。这个属性可以在初始化参数的时候被设置。
        /// </summary>
        internal int ServicePort { get; set; }

        /// <summary>
        /// Returns true only when the reply contains "receiveSuccess". msg then holds the reply
        /// text, "[空]" for an empty reply, an exception description, or whatever GetSocket reported
        /// when the socket is not connected. The caller stores it in the history.
        /// </summary>
        private bool SendTask(out string msg)
        {

            try
            {
                using (var sw = SocketPool.GetSocket(task.Address, ServicePort, out msg))
                {
                    if (sw.IsConnected)
                    {
                        var socket = sw.Socket;

                        socket.SendTimeout = DelayTicks;
                        socket.Send(task.KdsContent);

                        socket.ReceiveTimeout = DelayTicks;

                        // Only one Receive of at most 50 bytes is made, so the success marker is
                        // looked for only in that first chunk.
                        byte[] data = new byte[50];
                        int len = socket.Receive(data, SocketFlags.None);

                        if (len > 0)
                        {
                            var recvMessage = Encoding.Default.GetString(data, 0, len);
                            msg = recvMessage;

                            if (recvMessage.Contains("receiveSuccess"))
                                return true;
                        }
                        else
                            msg = "[空]";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including socket timeouts, become a failed attempt instead of
                // propagating to the queue.
                msg = "[未知错误]" + ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("发送KDS时，出现未处理的异常", ex);
            }

            return false;
        }


        protected internal override void Execute(TaskExecuteArgs args)
        {
            try
            {

                // Makes task.History non-null for the counter and status updates below. A new
                // record is saved before the send.
                task.CheckInitHistory();

                StringBuilder sendMessageBuilder = new StringBuilder();
                sendMessageBuilder.Append("【执行厨打】IP:");
                sendMessageBuilder.Append(task.Address);
                sendMessageBuilder.Append("；内容:");
                sendMessageBuilder.Append(task.Content);

                KdsExecuteStatus executeStatus;

                DateTime beginTime = DateTime.Now; //记录执行开始时间
                string errorMessage;
                if (SendTask(out errorMessage)) //发送成功
                {
                    task.History.Status = KdsSendState.Success;
                    task.History.AddMessage("发送成功。");
                    executeStatus = KdsExecuteStatus.Success;
                }
                else //发送失败
                {
                    // Pre-increment, so the counter includes this failure. If TryCounter is 7
                    // before this line, it becomes 8, exceeds 7, and the attempt is reported as
                    // final with no delay. Up to that point, each failure asks for a retry after
                    // GetDelayTicks.
                    if (++task.History.TryCounter > 7) //重试次数
                    {
                        sendMessageBuilder.Append("；已经重试" + task.History.TryCounter + "次仍无法发送，转入待重试打印队列！");
                        args.SetFail("重试7次仍无法发送，不再重试");
                        executeStatus = KdsExecuteStatus.FailAndFinished;
                    }
                    else
                    {
                        sendMessageBuilder.Append("；重试第");
                        sendMessageBuilder.Append(task.History.TryCounter);
                        sendMessageBuilder.Append("次");
                        args.SetFail(string.Format("重试第{0}次失败。", task.History.TryCounter), GetDelayTicks());
                        executeStatus = KdsExecuteStatus.FailAndRetry;
                    }
                    task.History.Status = KdsSendState.Fail;
                    task.History.AddMessage(errorMessage);
                }

                // Status, message and time are written back on success and failure alike, before
                // the callback runs.
                task.History.UpdateTime = DateTime.Now;
                task.UpdateHistoryStatus();

                // The builder is passed unconverted; the event args build the string only if
                // Message is read.
                if (task.ExecuteCallback != null)
                    task.ExecuteCallback(new KdsExecuteEventArgs(beginTime, executeStatus, sendMessageBuilder, task, this, args));
            }
            catch(Exception ex)
            {
                // Anything not handled above, such as a failing repository or callback, is logged
                // and reported to the queue as a failure with the usual retry delay.
                var errmsg = "发送KDS时，出现未处理的异常";
                LoggerFactory.GetLogger().ErrorAsync(errmsg, ex);
                args.SetFail(errmsg, GetDelayTicks());
            }
        }


        /// <summary>
        /// 获取队列ID
        /// </summary>
        protected internal override string GetQueueId()
        {
            // Keyed by address, so tasks for the same KDS address share one queue id.
            return "KDS:" + task.Address;
        }

        /// <summary>
        /// 获取任务描述
        /// </summary>
        protected internal override string GetTaskDesc()
        {
            return string.Format("KDS任务：{0}", task.Address);
        }
    }
}
