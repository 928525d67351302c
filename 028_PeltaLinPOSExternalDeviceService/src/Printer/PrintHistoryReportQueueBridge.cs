/*
 * Forwards print task creation and status reports to two static callbacks that the host process
 * assigns, so the printing code needs no reference to the queue itself. The callbacks are shared
 * by the whole process and the last assignment wins. Reports made before a callback is assigned
 * are dropped, not held.
 */
using System;
using PeltaLin.Infrastructure;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 把外设服务打印结果同步到主服务查询型任务队列，等待离线步骤确定性上报。
    /// </summary>
    public static class PrintHistoryReportQueueBridge
    {
        /// <summary>
        /// 外设服务进程内注入的创建队列回调。
        /// </summary>
        public static Action<PrintTask, IPrintAdapter> EnqueueCreate { get; set; }

        /// <summary>
        /// 外设服务进程内注入的状态队列回调。
        /// </summary>
        public static Action<PrintTask, IPrintAdapter, string> EnqueueStatus { get; set; }

        /// <summary>
        /// 记录本地打印任务，未注入回调时不做处理。
        /// </summary>
        public static void ReportCreate(PrintTask printTask, IPrintAdapter printAdapter)
        {
            // The delegate is read once into a local so the null check and the call see the same
            // value, even if another thread clears the property between them.
            Action<PrintTask, IPrintAdapter> enqueue = EnqueueCreate;
            if (enqueue != null)
            {
                enqueue(printTask, printAdapter);
            }
        }

        /// <summary>
        /// 回写本地打印任务状态，未注入回调时不做处理。
        /// </summary>
        public static void ReportStatus(PrintTask printTask, IPrintAdapter printAdapter, string message)
        {
            Action<PrintTask, IPrintAdapter, string> enqueue = EnqueueStatus;
            if (enqueue != null)
            {
                enqueue(printTask, printAdapter, message);
            }
        }
    }
}
