/*
 * Prints a task through System.Drawing to a named printer, leaving the drawing itself to
 * subclasses via StartPrint. Print sizes the paper from the task's document or documents and gets
 * a PrintExecutor and its pre-task from the print service. It waits on that executor before
 * printing, and inside the page handler it signals the task's start event, draws, and then waits
 * on the executor again. Premise allows printing only when the printer name is set and appears in
 * RawPrinterHelper.PrinterNames.
 */
using System;
using System.Linq;
using System.Drawing.Printing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class GDIPrinter : BasePrinter, IPrintAdapter
    {
        public GDIPrinter(PrintAdapterType adapterType) : base(adapterType)
        {
        }

        /// <summary>
        /// Set by subclasses or the assembly; it is both the target printer and part of the adapter
        /// ID.
        /// </summary>
        public string PrinterName { get; protected internal set; }

        /// <summary>
        /// Rejects the action when no printer name is set or the name is not among
        /// RawPrinterHelper.PrinterNames.
        /// </summary>
        public virtual bool Premise(PrintAction printAction)
        {
            if (string.IsNullOrEmpty(PrinterName))
            {
                return false;
            }
            if (!RawPrinterHelper.PrinterNames.Contains(PrinterName))
            {
                return false;
            }
            return true;
        }
        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            PrintExecutor executor = null;
            PrintTask preTask = null;
            try
            {
                msg = "";
                using (var printDocument = new PrintDocument())
                {
                    // StandardPrintController prints without the status dialog that PrintDocument
                    // shows by default.
                    printDocument.PrintController = new StandardPrintController();
                    printDocument.PrinterSettings.PrinterName = this.PrinterName;
                    printDocument.PrinterSettings.Copies = (short)1;
                    if (printTask.PrintDocument != null)
                    {
                        PeltalinPrintDocument doc1 = printTask.PrintDocument;
                        // Dividing by 0.254 turns a millimetre value into hundredths of an inch,
                        // the unit PaperSize takes; for example, a width of 80 gives (int)314.96 =
                        // 314.
                        PaperSize ps1 = new PaperSize("", (int)(doc1.PageWidth / 0.254), (int)(doc1.PageHeight / 0.254));
                        printDocument.DefaultPageSettings.PaperSize = ps1;
                    }
                    else if (printTask.PrintDocuments != null && printTask.PrintDocuments.Count() > 0)
                    {
                        // Only the first document sizes the paper, which spans the whole grid. For
                        // example, PageWidth 40, marginLeft 2, columnSpace 2 and columnNum 3 give
                        // w = 42 + 42 × 2 = 126, and PageHeight 30, marginTop 1 and rowNum 2 give
                        // h = 31 + (2 + 30) × 1 = 63. A count of 0 or 1 adds nothing.
                        PeltalinPrintDocument doc1 = printTask.PrintDocuments?.FirstOrDefault();

                        PaddingWithGraphicsUnit paddingWithGraphicsUnit = doc1.MarginWithGraphicsUnit;
                        float w = paddingWithGraphicsUnit.marginLeft + (float)doc1.PageWidth;
                        float h = paddingWithGraphicsUnit.marginTop + (float)doc1.PageHeight;
                        if (paddingWithGraphicsUnit.columnNum > 0)
                        {
                            w += (paddingWithGraphicsUnit.columnSpace + (float)doc1.PageWidth) * (paddingWithGraphicsUnit.columnNum - 1);
                        }
                        if (paddingWithGraphicsUnit.rowNum > 0)
                        {
                            h += (paddingWithGraphicsUnit.columnSpace + (float)doc1.PageHeight) * (paddingWithGraphicsUnit.rowNum - 1);
                        }
                        PaperSize ps1 = new PaperSize("", (int)(w / 0.254), (int)(h / 0.254));
                        printDocument.DefaultPageSettings.PaperSize = ps1;
                    }

                    // Margins are zeroed and orientation is fixed to portrait, so the computed
                    // paper size is used as it is.
                    printDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                    printDocument.DefaultPageSettings.Landscape = false;

                    // The executor and its pre-task are looked up for this task and adapter before
                    // Print(), because the page handler below uses both.
                    var service = PrintServiceFactory.Create();
                    executor = service.Find(printTask, this);
                    preTask = executor.GetPreTask(printTask);


                    // For each page: signals the task's start event if one exists, lets the
                    // subclass draw, then waits on the executor with the pre-task before the page
                    // completes.
                    printDocument.PrintPage += new PrintPageEventHandler((object sender, PrintPageEventArgs e) =>
                    {
                        printTask.PrintStartAsyncState?.Set();
                        StartPrint(e, printTask);
                        executor.WaitForPrintEnd(preTask);
                    });

                    // Waits on the executor before starting; Print() then runs the job and raises
                    // PrintPage.
                    executor.WaitForPrintStart(preTask);
                    printDocument.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure, msg carries the message plus the stack trace, and the error is
                // logged.
                msg = ex.Message + ex.StackTrace;
                LoggerFactory.GetLogger().ErrorAsync("GDI打印失败！", ex);
                return false;
            }
        }

        protected virtual void StartPrint(PrintPageEventArgs printPageEventArgs, PrintTask printTask)
        { }

        /// <summary>
        /// The full type name and the printer name are joined with no separator.
        /// </summary>
        public override string GetPrintAdapterId()
        {
            return this.GetType().FullName + PrinterName;
        }
    }
}
