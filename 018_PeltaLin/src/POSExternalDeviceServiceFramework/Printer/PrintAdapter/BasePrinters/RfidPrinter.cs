/*
 * Adapts a print task to an RFID label SDK reached through RFIDPrintProtocols.Current.SDK. Print
 * picks the task's document and sizes the label header from its page height and width. It then
 * runs the StartPrint hook and tells the SDK to print the label. Any exception along the way
 * becomes a false result carrying the exception message.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows.Controls;
using System.Windows;
using System.Printing.Interop;
using System.Management;
using System.IO.Ports;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Printer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public class RfidPrinter : BasePrinter, IPrintAdapter
    {
        public RfidPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }
        
        public String PrinterName { get; protected internal set; }
        /// <summary>
        /// Requires only a non-empty PrinterName; the name is not checked against installed
        /// printers.
        /// </summary>
        public virtual Boolean Premise(PrintAction printAction)
        {
            if (String.IsNullOrEmpty(this.PrinterName))
            {
                return false;
            }
            return true;
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out String msg)
        {
            try
            {
                msg = "";
                PeltalinPrintDocument printDocument = null;
                // A single PrintDocument takes priority; otherwise only the first entry of
                // PrintDocuments is used and any others are ignored.
                if (printTask.PrintDocument != null)
                {
                    printDocument = printTask.PrintDocument;
                }
                else if (printTask.PrintDocuments != null && printTask.PrintDocuments.Count() > 0)
                {
                    printDocument = printTask.PrintDocuments.FirstOrDefault();
                }
                if (printDocument == null)
                {
                    msg = "后台打印文档设置有误，请检查";
                    LoggerFactory.GetLogger().DebugFormatAsync("Rfid打印失败！peltalinPrintDocument is null");
                    return false;
                }
                // Height is passed before width, both cast to float from the document's page size.
                RFIDPrintProtocols.Current.SDK.InitLabelHeader((float)printDocument.PageHeight, (float)printDocument.PageWidth);
                StartPrint(printTask);
                RFIDPrintProtocols.Current.SDK.PrintLabel();
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("Rfid打印失败！", ex);
                return false;
            }
        }

        /// <summary>
        /// Does nothing in this class; as a virtual hook it runs after the label header is set and
        /// before PrintLabel.
        /// </summary>
        protected virtual void StartPrint(PrintTask printTask)
        {
        }
        public override string GetPrintAdapterId()
        {
            return GetType().FullName + this.PrinterName;
        }
    }
}
