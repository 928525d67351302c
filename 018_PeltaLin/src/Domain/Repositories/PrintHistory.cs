/*
 * Row shape of the PrintHistory table as read back by PrintHistoryRepository, with enums held as
 * ints and print documents as JSON text.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;

namespace PeltaLin.Domain.Repositories
{
    public class PrintHistory
    {
        public string id { get; set; }
        public int printAction { get; set; }
        public string printDocument { get; set; }
        public string printDocuments { get; set; }
        public int retryTimes { get; set; }
        public int state { get; set; }
        public DateTime addQueueTime { get; set; }
        public string printAdapterId { get; set; }
        public string printResultMsg { get; set; }
        /// <summary>
        /// Result messages joined with ';' by AddPrintTask.
        /// </summary>
        public string message { get; set; }
    }
}
