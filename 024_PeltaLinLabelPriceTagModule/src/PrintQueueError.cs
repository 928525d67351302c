/*
 * Plain data carriers for a print queue: PrintQueueOptions bundles a title, the jobs, two
 * callbacks and an error policy, and each PrintQueueJobModel names one product job with its print
 * number.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.LabelPriceTagModule
{
    public class PrintQueueOptions
    {
        public string Title { get; set; }

        public IEnumerable<PrintQueueJobModel> Jobs { get; set; }

        public Action<LabelQueueViewModel> StartPrintAction { get; set; }

        public Action ClosedAction { get; set; }

        public PrintQueueErrorPolicy ErrorPolicy { get; set; }
    }

    public class PrintQueueJobModel
    {
        public string Name { get; set; }

        public int PrintNumber { get; set; }

        public long ProductUid { get; set; }
    }
}
