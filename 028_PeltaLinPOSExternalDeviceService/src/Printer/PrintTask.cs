using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// A single queued print job. Its State decides whether PrintExecutor still picks it up.
    /// </summary>
    public class PrintTask
    {
        /// <summary>
        /// 打印任务的编号。
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 打印的处理对象。
        /// </summary>
        public PrintAction PrintAction { get; set; }

        /// <summary>
        /// 打印的具体内容。
        /// </summary>
        public PeltalinPrintDocument PrintDocument { get; set; }

        /// <summary>
        /// 打印的具体内容。
        /// </summary>
        public IEnumerable<PeltalinPrintDocument> PrintDocuments { get; set; }

        /// <summary>
        /// 打印的状态。
        /// </summary>
        public PrintState State { get; set; }

        /// <summary>
        /// 加入打印队列的日期时间。
        /// </summary>
        public DateTime AddQueueTime { get; set; }

        /// <summary>
        /// 重试次数。
        /// </summary>
        public int RetryTimes { get; set; } = 0;

        /// <summary>
        /// 打印机编号。 UUID
        /// </summary>
        public string PrintAdapterId { get; set; }

        /// <summary>
        /// 打印数据源。
        /// </summary>
        public object PrintDataSource { get; set; }
        /// <summary>
        /// 打印内容。
        /// </summary>
        public Byte[] PrintContent { get; set; }

        /// <summary>
        /// 在第几页打印。
        /// </summary>
        public int PageIndex { get; set; } = -1;

        /// <summary>
        /// 打印的结果消息。
        /// </summary>
        public string PrintResultMsg { get; set; }

        /// <summary>
        /// 打印异步等待的ObjectState
        /// </summary>
        public System.Threading.AutoResetEvent PrintStartAsyncState { get; set; }


        /// <summary>
        /// 打印异步等待的ObjectState
        /// </summary>
        public System.Threading.AutoResetEvent PrintEndAsyncState { get; set; }

    }
}
