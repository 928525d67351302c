using System;
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// One page of the host's print log as a terminal asks for it (QueryPrintLog): the tasks, and
    /// the total count of the query or the count of failed tasks of the last day.
    /// </summary>
    public class PrintHistoryPageDto
    {
        public int Count { get; set; }

        public int FailedCount { get; set; }

        public List<PrintHistoryDto> Items { get; set; }
    }

    /// <summary>
    /// A print task of the log: its action and state (as numbers), retries, queue time, the
    /// printer it went to and its document.
    /// </summary>
    public class PrintHistoryDto
    {
        public string Id { get; set; }

        public int PrintAction { get; set; }

        public int RetryTimes { get; set; }

        public int State { get; set; }

        public DateTime AddQueueTime { get; set; }

        public string PrintAdapterId { get; set; }

        public PrintHistoryDocumentDto PrintDocument { get; set; }
    }

    /// <summary>
    /// The parts of a task's document a terminal shows and reprints from: its properties, its
    /// template and the data of its model (only for a single task).
    /// </summary>
    public class PrintHistoryDocumentDto
    {
        public CommonProperty CommonProperty { get; set; }

        public string CurrentTemplate { get; set; }

        public string DataModel { get; set; }
    }
}
