/*
 * Describes one printer target for the print pipeline: its adapter type, settings and executor id,
 * a Premise check deciding whether a given print action applies to it, and a Print call that
 * receives the task queue, so it can ask whether other tasks are waiting, and reports text back
 * through msg. Reserve adapters let a failing printer hand the work to fallback adapters.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印器适配器
    /// </summary>
    public interface IPrintAdapter
    {
        PrintAdapterType PrintAdapterType { get; }

        /// <summary>
        /// 打印执行器Id
        /// </summary>
        string PrintExecutorId { get; set; }

        /// <summary>
        /// 某个打印动作打印某个打印对象的先决条件
        /// </summary>
        bool Premise(PrintAction printAction);

        /// <summary>
        /// 打印器对应的配置
        /// </summary>
        PrintAdapterSettings Settings { get; set; }

        /// <summary>
        /// 具体的打印方法
        /// </summary>
        bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg);

        string GetPrintAdapterId();

        int? PrintSize { get; }

        PrintSortType PrintSortType { get; }

        int? IsPrintDifTasteInSameProduct { get; }

        /// <summary>
        /// 对于86等微商城打印器，存在串口打印机发生故障时，立马使用并口连接打印机尝试打印的需求；
        /// 该属性起到的作用是：记录作为后备替代打印机的适配器
        /// </summary>
        IEnumerable<IPrintAdapter> ReservePrintAdapters { get; set; }
    }
}
