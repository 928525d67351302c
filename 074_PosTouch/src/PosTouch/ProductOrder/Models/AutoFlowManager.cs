/*
 * Queues web order numbers and runs their automatic acceptance flow one order at a time on a
 * background task. Add enqueues a number and calls TryStart, which uses isRunning under
 * startAsynState so at most one worker runs. The worker loops on GetExecuteOrder, looks up each
 * order, runs the next step from its ProductOrderService and logs the outcome. When the queue is
 * empty, GetExecuteOrder clears isRunning and the worker exits, so a later Add starts a new one.
 */
namespace PosTouch.ProductOrder.Models
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class AutoFlowManager
    {
        /// <summary>
        /// Guarded by asyncState; it holds only numbers waiting to run, not the one being
        /// processed.
        /// </summary>
        private Queue<string> webOrderNoQueue = new Queue<string>();

        private readonly object asyncState = new object();

        private readonly object startAsynState = new object();

        private bool isRunning = false;

        /// <summary>
        /// 加入订单执行队列
        /// </summary>
        public void Add(string webOrderNo)
        {
            if (string.IsNullOrEmpty(webOrderNo))
            {
                return;
            }
            lock (this.asyncState)
            {
                // Contains is a linear scan that drops a number already waiting; once dequeued,
                // the same number can be queued again.
                if (!this.webOrderNoQueue.Contains(webOrderNo))
                {
                    this.webOrderNoQueue.Enqueue(webOrderNo);
                }
            }

            // Called after the queue lock is released, so the number is visible before a worker is
            // looked for.
            TryStart();
        }

        private void TryStart()
        {
            lock (this.startAsynState)
            {
                if (this.isRunning)
                    return;
                this.isRunning = true;
            }

            Task.Factory.StartNew(ExecuteOrderFlow);
        }


        private void ExecuteOrderFlow()
        {
            try
            {
                string msg = string.Empty;
                string webOrderNo;
                // The loop ends only when the queue is empty; a failed lookup returns true with a
                // null order, so it is logged and skipped.
                while (this.GetExecuteOrder(out webOrderNo, out var order, out msg))
                {
                    if (order == null)
                    {
                        WriteMessage(webOrderNo, false, msg);
                        continue;
                    }
                    bool isRetry;
                    System.TimeSpan nextTimeSpan;
                    var orderService = ProductOrderService.GetService(order);
                    // A false result is only logged with its retry flag; the order is not put back
                    // in the queue here.
                    var result = orderService.NextAutoFlowStep(order, out isRetry, out nextTimeSpan, out msg);
                    if (!result)
                    {
                        WriteMessage(webOrderNo, isRetry, msg);
                        continue;
                    }
                    WriteMessage(webOrderNo, isRetry, "接单流程执行完成！");
                    continue;
                }
            }
            catch
            {
                // Clears the flag if a step throws, so the next Add can start a new worker.
                lock (this.startAsynState)
                {
                    this.isRunning = false;
                }
                throw;
            }
        }

        private void WriteMessage(string webOrderNo, bool enableRetry, string msg)
        {
            var logger = InstanceFactory.Current.GetInstance<ILogger>(null, true, null);
            logger.InfoFormat("WebOrderNo:{0},Need Retry:{1},Message:{2}", webOrderNo, enableRetry, msg);
        }

        private bool GetExecuteOrder(out string webOrderNo, out SocketOrder order, out string msg)
        {
            lock (this.asyncState)
            {
                // Checking the count and clearing isRunning under both locks means an Add either
                // enqueues before this check or sees isRunning false and starts a new worker.
                lock (this.startAsynState)
                {
                    if (this.webOrderNoQueue.Count == 0)
                    {
                        msg = "队列已清空，将退出队列执行！";
                        order = null;
                        webOrderNo = string.Empty;
                        this.isRunning = false;
                        return false;
                    }
                }

                webOrderNo = this.webOrderNoQueue.Dequeue();
            }

            // Add already rejects empty numbers, so this case is reached only if one gets into the
            // queue some other way.
            if (string.IsNullOrEmpty(webOrderNo))
            {
                msg = "无效订单！";
                order = null;
                return true;
            }

            // Runs outside the locks, so Add is not blocked while the order is looked up.
            order = SocketManager.GetSocketOrderByOrderNo(webOrderNo);
            if (order == null)
            {
                msg = "未找到订单信息！";
                return true;
            }

            msg = string.Empty;
            return true;
        }
    }
}
