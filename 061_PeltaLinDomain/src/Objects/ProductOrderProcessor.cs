/*
 * Runs automatic processing of web orders on one background task and keeps manual steps from
 * colliding with it. Add queues order numbers but skips empty ones and any already queued, waiting
 * for retry or reported as processing by the executor. Start then launches ExecuteOrderFlow unless
 * it is already running. The flow takes queued orders first, then the earliest retry item, runs
 * AutoPerform, and schedules failures that allow retry. runningItem and manualRunningItem mark the
 * order each side is handling and are updated under the asyncState lock. Adding orders does not
 * start processing, and the flow stops itself once queue and retry list are both empty.
 */
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 产品订单处理器
    /// </summary>
    public class ProductOrderProcessor : Domain.Objects.IProductOrderProcessor
    {
        private readonly Queue<string> webOrderNoQueue = new Queue<string>();
        private readonly List<RetryItem> retryList = new List<RetryItem>();
        private readonly object asyncState = new object();
        private IProductOrderExecutor productOrderExecutor;
        /// <summary>
        /// Obtained by its own GetInstance call and used only for client-initiated steps.
        /// </summary>
        private IProductOrderExecutor manualProductOrderExecutor;
        private RunningItem runningItem;
        private RunningItem manualRunningItem;
        //是否正在运行
        private bool isRunning = false;

        public ProductOrderProcessor()
        {
            this.productOrderExecutor = InstanceFactory.Current.GetInstance<IProductOrderExecutor>();
            this.manualProductOrderExecutor = InstanceFactory.Current.GetInstance<IProductOrderExecutor>();
        }

        /// <summary>
        /// 开始执行
        /// </summary>
        public void Start()
        {
            lock (this.asyncState)
            {
                // Only one ExecuteOrderFlow task runs at a time; the flag is cleared when the flow
                // finds no work or throws.
                if (isRunning) return;

                this.isRunning = true;
            }

            Task.Factory.StartNew(ExecuteOrderFlow);
        }

        /// <summary>
        /// 手动执行客户端主动发起的订单步骤
        /// </summary>
        /// <param name="productOrderStep"></param>
        /// <returns></returns>
        public ProductOrderStepResult ManualPerformStep(ProductOrderStep productOrderStep)
        {
            RunningItem claimedItem = null;
            try
            {
                lock (this.asyncState)
                {
                    // While the automatic flow handles the same order number, the manual step is
                    // refused with a failed result and a message instead of an exception.
                    if (this.runningItem != null
                        && runningItem.OrderNo == productOrderStep.WebOrderNo)
                    {
                        return new ProductOrderStepResult()
                        {
                            IsSuccess = false,
                            Message = "自动接单程序正在处理中，为了避免重复操作请稍后刷新重试！"
                        };
                    }

                    // claimedItem keeps this call's own marker, so the finally block clears
                    // manualRunningItem only if no later manual call has replaced it.
                    claimedItem = this.manualRunningItem = new RunningItem()
                    {
                        OrderNo = productOrderStep.WebOrderNo
                    };
                }

                return this.manualProductOrderExecutor.ManualPerformStep(productOrderStep);
            }
            finally
            {
                lock (this.asyncState)
                {
                    if (this.manualRunningItem == claimedItem)
                    {
                        this.manualRunningItem = null;
                    }
                }
            }
        }

        private void ExecuteOrderFlow()
        {
            try
            {
                string webOrderNo;
                RetryItem retryItem;
                while (this.GetExecuteOrder(out webOrderNo, out retryItem))
                {
                    // Neither a queued order nor a retry order number came back, so the loop asks
                    // again.
                    if (string.IsNullOrEmpty(webOrderNo) && string.IsNullOrEmpty(retryItem?.OrderNo))
                    {
                        continue;
                    }

                    if (retryItem != null)
                    {
                        // A retry that is not due stays in the list, and the one-second pause lets
                        // newly added orders be picked first on the next pass.
                        if (!retryItem.CheckRetry())
                        {
                            //没有达到重试时间
                            Thread.Sleep(1000);//延迟1秒钟，等待可能存在的订单
                            continue;
                        }

                        lock (this.asyncState)
                        {
                            // A due retry leaves the list and becomes the running order.
                            runningItem = new RunningItem() { OrderNo = retryItem.OrderNo };

                            this.retryList.Remove(retryItem);
                        }

                        webOrderNo = retryItem.OrderNo;
                    }

                    // An order a client is stepping manually is put back for one minute rather
                    // than run at the same time, and its retry count still grows.
                    if (this.manualRunningItem != null
                        && this.manualRunningItem.OrderNo == webOrderNo)
                    {
                        //有手动操作的订单，重新入队1分钟
                        retryItem = retryItem ?? new RetryItem();

                        retryItem.RetryCount++;

                        retryItem.OrderNo = webOrderNo;

                        retryItem.RetryInterval = new TimeSpan(0, 1, 0);

                        retryItem.NextTime = DateTime.Now.Add(retryItem.RetryInterval);

                        lock (this.asyncState)
                        {
                            this.retryList.Add(retryItem);
                        }

                        continue;
                    }

                    var result = this.productOrderExecutor.AutoPerform(webOrderNo);

                    // No step at all, success, or a failure that forbids retry ends the order
                    // here.
                    if (result == null
                        || result.IsSuccess
                        || !result.EnableRetry)
                    {
                        continue;
                    }

                    // Example: a failure at 10:00:00 with a 30-second RetryInterval gets NextTime
                    // 10:00:30, and CheckRetry stays false until then.
                    retryItem = retryItem ?? new RetryItem();

                    retryItem.RetryCount++;

                    retryItem.OrderNo = webOrderNo;

                    retryItem.RetryInterval = result.RetryInterval;

                    retryItem.NextTime = DateTime.Now.Add(result.RetryInterval);

                    lock (this.asyncState)
                    {
                        this.retryList.Add(retryItem);
                    }
                }
            }
            catch
            {
                // The flags are reset so a later Start can launch a new flow, then the exception
                // is rethrown inside the task.
                lock (this.asyncState)
                {
                    this.runningItem = null;
                    this.isRunning = false;
                }
                throw;
            }
        }

        /// <summary>
        /// 获取待执行订单
        /// 1、查询待执行队列
        /// 2、查询重试对列
        /// </summary>
        /// <param name="webOrderNo"></param>
        /// <param name="retryItem"></param>
        /// <returns></returns>
        private bool GetExecuteOrder(out string webOrderNo, out RetryItem retryItem)
        {
            lock (this.asyncState)
            {
                // Cleared on every fetch, so between orders no order is marked as running.
                this.runningItem = null;

                if (this.webOrderNoQueue.Count > 0)
                {
                    webOrderNo = this.webOrderNoQueue.Dequeue();

                    retryItem = null;

                    this.runningItem = new RunningItem() { OrderNo = webOrderNo };

                    return true;
                }
                else
                {
                    webOrderNo = string.Empty;
                }

                // With nothing queued and no retries the flow marks itself stopped inside the same
                // lock, so a Start after this point launches a fresh task.
                if (this.retryList.Count == 0)
                {
                    this.isRunning = false;
                    retryItem = null;
                    return false;
                }

                // Picks the earliest NextTime, then the fewest attempts; with two items due at
                // 10:00 and counts 3 and 1, the count-1 item wins. It may not be due yet, which
                // the caller checks.
                retryItem = this.retryList.OrderBy(o => o.NextTime)
                    .ThenBy(o => o.RetryCount)
                    .FirstOrDefault();

                return true;
            }
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="webOrderNo"></param>
        public void Add(string webOrderNo)
        {
            lock (this.asyncState)
            {
                this.UnsafeAdd(webOrderNo);
            }
        }

        public void Add(IEnumerable<string> webOrderNos)
        {
            lock (this.asyncState)
            {
                foreach (var orderNo in webOrderNos)
                {
                    this.UnsafeAdd(orderNo);
                }
            }
        }

        private void UnsafeAdd(string orderNo)
        {
            // Null or empty order numbers are ignored.
            if (string.IsNullOrEmpty(orderNo)) return;

            // An order already queued, waiting for retry, or currently reported by the automatic
            // executor is dropped silently.
            if (this.webOrderNoQueue.Contains(orderNo)
                || this.retryList.Any(o => o.OrderNo == orderNo)
                || this.productOrderExecutor.GetProcessingOrderNo() == orderNo)
            {
                return;
            }

            this.webOrderNoQueue.Enqueue(orderNo);
        }

        /// <summary>
        /// 订单重试项
        /// </summary>
        private class RetryItem
        {
            public int RetryCount { get; set; }

            public TimeSpan RetryInterval { get; set; }

            public string OrderNo { get; set; }

            public DateTime NextTime { get; set; }

            /// <summary>
            /// 服务，重试检查
            /// </summary>
            /// <returns></returns>
            public bool CheckRetry()
            {
                // Due once the local clock reaches NextTime.
                return DateTime.Now >= this.NextTime;
            }
        }

        private class RunningItem
        {
            public string OrderNo { get; set; }
        }
    }
}
