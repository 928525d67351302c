/*
 * Holds the state shared by the print adapters: a fixed adapter type, settings, layout options,
 * reserve adapters and an executor ID that falls back to the subclass's adapter ID.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class BasePrinter
    {
        public BasePrinter(PrintAdapterType adapterType)
        {
            printAdapterType = adapterType;
        }

        private PrintAdapterType printAdapterType;

        public PrintAdapterType PrintAdapterType
        {
            get { return printAdapterType; }
        }

        public PrintAdapterSettings Settings { get; set; }

        private string printExecutorId;


        /// <summary>
        /// Returns the explicitly set ID when there is one, otherwise GetPrintAdapterId();
        /// assigning null or an empty string brings the fallback back.
        /// </summary>
        public string PrintExecutorId
        {
            get
            {
                if (string.IsNullOrEmpty(printExecutorId))
                {
                    return GetPrintAdapterId();
                }
                return printExecutorId;

            }
            set { printExecutorId = value; }
        }

        public abstract string GetPrintAdapterId();
        public int? PrintSize { get; set; }
        public PrintSortType PrintSortType { get; set; }
        public int? IsPrintDifTasteInSameProduct { get; set; }
        public IEnumerable<IPrintAdapter> ReservePrintAdapters { get; set; }
    }
}
