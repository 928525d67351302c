/*
 * Holds one print job's content, routing and retry state as it moves through a print executor.
 * Retry pacing uses two private counters. recheckStatusTimes lets a number of status rechecks pass
 * before a retry is counted, and retryTimes drives NextRetryInterval, which gives 1000 ms normally
 * and 5000 ms after more than three retries. Result messages are kept both as the latest
 * PrintResultMsg and as a running list. AssignDataTo copies content and routing onto another task
 * and leaves identity, state and counters behind.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public partial class PrintTask
    {
        /// <summary>
        /// 每次重新请求状态的间隔
        /// </summary>
        private const int RecheckStatusInterval = 1000;

        private int retryTimes;
        /// <summary>
        /// Backing field for the recheck countdown used by IncrementRetryTimes,
        /// ClearCheckStatusTimes, RestoreCheckStatusTimes and NextRetryInterval. The public
        /// RecheckStatusTimes property has separate storage and neither reads nor writes this
        /// field.
        /// </summary>
        private int recheckStatusTimes;
        private string msg;
        /// <summary>
        /// 任务ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 打印关键字
        /// </summary>
        public PrintAction PrintAction { get; set; }
        /// <summary>
        /// 单次打印内容
        /// </summary>
        public PeltalinPrintDocument PrintDocument { get; set; }
        /// <summary>
        /// 多次打印内容
        /// </summary>
        public IEnumerable<PeltalinPrintDocument> PrintDocuments { get; set; }
        /// <summary>
        /// 当前文件的页码（从0开始）
        /// </summary>
        public int PageIndex { get; set; } = -1;
        /// <summary>
        /// 是否发送过打印机数据
        /// </summary>
        public bool IsMainDataSent { get; set; }
        /// <summary>
        /// 已重试次数
        /// </summary>
        public int RetryTimes
        {
            get
            {
                return this.retryTimes;
            }
            set
            {
                this.retryTimes = value;
            }
        }

        /// <summary>
        /// 是否自动开钱箱，用于打印XPS票时携带的属性
        /// </summary>
        public bool AutoOpenCashBox { get; set; }

        /// <summary>
        /// 仅开钱箱
        /// </summary>
        public bool OnlyOpenCashBox { get; set; }

        /// <summary>
        /// 增加重试次数
        /// </summary>
        public void IncrementRetryTimes()
        {
            // Each call uses up one pending recheck and counts a retry only when none remain. With
            // recheckStatusTimes at 2, the first call drops it to 1 without counting, and the
            // second drops it to 0 and raises retryTimes. At 0, every call raises retryTimes.
            if (this.recheckStatusTimes > 0)
            {
                this.recheckStatusTimes--;
            }

            if (this.recheckStatusTimes == 0)
            {
                this.retryTimes++;
            }
        }

        /// <summary>
        /// 清空检查状态回数，返回清空之前的值
        /// </summary>
        public int ClearCheckStatusTimes()
        {
            // Returns the pending recheck count before zeroing it, so the caller can hand it back
            // to RestoreCheckStatusTimes.
            int value = this.recheckStatusTimes;
            this.recheckStatusTimes = 0;
            return value;
        }

        /// <summary>
        /// 恢复重新打印的次数
        /// </summary>
        public void RestoreCheckStatusTimes(int oldTimes, int delayMilliseconds)
        {
            // The countdown is reset only when the saved count was 0. It then becomes
            // delayMilliseconds / 1000 with integer division, so 2500 gives 2 and 999 gives 0. A
            // non-zero saved count leaves the field as it is.
            if (oldTimes == 0)
            {
                this.recheckStatusTimes = delayMilliseconds / RecheckStatusInterval;
            }
        }

        /// <summary>
        /// 需要额外重新获取状态的次数
        /// </summary>
        public int RecheckStatusTimes { get; set; }

        /// <summary>
        /// 下次重试的间隔
        /// </summary>
        public int NextRetryInterval
        {
            get
            {
                // Pending rechecks keep the interval at 1000 ms. Otherwise 4 or more retries give
                // 5000 ms, while 3 retries with no recheck pending still give 1000 ms.
                if (this.recheckStatusTimes > 0)
                {
                    return RecheckStatusInterval;
                }

                if (this.retryTimes > 3)
                {
                    return 5000;
                }

                return RecheckStatusInterval;
            }
        }

        /// <summary>
        /// 任务状态
        /// </summary>
        public PrintState State { get; set; }

        /// <summary>
        /// 打印任务的加入队列时间
        /// </summary>
        public DateTime AddQueueTime { get; set; }

        /// <summary>
        /// 打印适配器的缓存ID
        /// </summary>
        public string PrintAdapterId { get; set; }

        /// <summary>
        /// 打印数据源，可以是小票/XPS模板的变量字段，也可是用于生成打印数据的任何对象
        /// </summary>
        public object PrintDataSource { get; set; }

        /// <summary>
        /// 打印的数据内容，在打印执行器执行时生成
        /// </summary>
        public byte[] PrintContent { get; set; }

        /// <summary>
        /// 打印结果信息，在记录打印历史和记录日志中显示
        /// </summary>
        public string PrintResultMsg
        {
            get
            {
                return this.msg;
            }
            set
            {
                this.msg = value;
                // Null or empty values replace the current message but are not added to the
                // history list.
                if (!string.IsNullOrEmpty(value))
                {
                    this.msgs.Add(value);
                }
            }
        }

        private List<string> msgs = new List<string>();
        public IEnumerable<string> PrintResultMsgs
        {
            get
            {
                // Returns the live list, so messages added later show up in it without another
                // read.
                return msgs;
            }
        }

        public void AssiginPrintResultMsg(string message)
        {
            // Replaces the whole history with this one message without checking it for empty, and
            // leaves PrintResultMsg unchanged.
            this.msgs.Clear();
            this.msgs.Add(message);
        }

        /// <summary>
        /// 打印开始异步通知状态（串口并行打印有用）
        /// </summary>
        public AutoResetEvent PrintStartAsyncState { get; set; }

        /// <summary>
        /// 异步打印完成状态（串口并行打印有用）
        /// </summary>
        public AutoResetEvent PrintEndAsyncState { get; set; }

        /// <summary>
        /// Copies action, documents, queue time, adapter id, data source and content by plain
        /// assignment. Id, State, retry and recheck counters, page index, sent flag, cash-box
        /// flags, messages and the async events are not copied.
        /// </summary>
        public void AssignDataTo(PrintTask task)
        {
            task.PrintAction = this.PrintAction;
            task.PrintDocument = this.PrintDocument;
            task.PrintDocuments = this.PrintDocuments;
            task.AddQueueTime = this.AddQueueTime;
            task.PrintAdapterId = this.PrintAdapterId;
            task.PrintDataSource = this.PrintDataSource;
            task.PrintContent = this.PrintContent;
        }
    }
}
