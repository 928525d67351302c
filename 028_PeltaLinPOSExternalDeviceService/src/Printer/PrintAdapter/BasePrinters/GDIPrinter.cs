/*
 * Prints a task through System.Drawing to a named Windows printer. Premise requires the name to be
 * set and present in RawPrinterHelper.PrinterNames. Print builds a PrintDocument sized from the
 * task's document or documents, with zero margins and portrait orientation, then hands
 * synchronisation to an executor found by the print service. The executor's WaitForPrintStart runs
 * before Print is called. The PrintPage handler signals the task's start event, draws through the
 * StartPrint hook that subclasses override, and then waits for the executor's end.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Drawing.Printing;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class GDIPrinter : BasePrinter, IPrintAdapter
    {
        public GDIPrinter(PrintAdapterType adapterType) : base(adapterType) { }

        public string PrinterName { get; protected internal set; }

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

        public bool Print(PrintTask printTask, out string msg)
        {
            try
            {
                // msg is assigned first because it is an out parameter, and it stays empty on
                // success.
                msg = "";
                using (PrintDocument printDoc = new System.Drawing.Printing.PrintDocument())
                {
                    // StandardPrintController sends pages straight to the printer with no status
                    // window.
                    printDoc.PrintController = new StandardPrintController();
                    printDoc.PrinterSettings.PrinterName = PrinterName;
                    printDoc.PrinterSettings.Copies = 1;

                    if (printTask.PrintDocument != null)
                    {
                        var peltalinPrintDoc = printTask.PrintDocument;
                        // PaperSize is in hundredths of an inch; the page size is divided by 0.254
                        // and truncated, so a PageWidth of 80 gives (int)314.96 = 314.
                        var paperSize = new System.Drawing.Printing.PaperSize("",
                            (int)(peltalinPrintDoc.PageWidth / 0.254), //用毫微以上粗糙方法转化
                            (int)(peltalinPrintDoc.PageHeight / 0.254));
                        printDoc.DefaultPageSettings.PaperSize = paperSize;
                    }
                    else if (printTask.PrintDocuments != null)
                    {
                        // With several documents the page is laid out side by side: width sums
                        // each document's left margin and page width, while height is the last
                        // document's height. Two documents of margin 2 and width 58 give a width
                        // of 120, or 472 after conversion.
                        var peltalinPrintDocs = printTask.PrintDocuments;
                        var width = 0f;
                        var height = 0d;
                        foreach (var peltalinPrintDoc in peltalinPrintDocs)
                        {
                            width += peltalinPrintDoc.MarginWithGraphicsUnit.marginLeft;
                            width += (float)peltalinPrintDoc.PageWidth;
                            height = peltalinPrintDoc.PageHeight;
                        }
                        var paperSize = new System.Drawing.Printing.PaperSize("",
                            (int)(width / 0.254), //用毫微以上粗糙方法转化
                            (int)(height / 0.254));
                        printDoc.DefaultPageSettings.PaperSize = paperSize;
                    }

                    // 重要一步，不然可能会将pos票据打印成A4。
                    printDoc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                    printDoc.DefaultPageSettings.Landscape = false;
                    IPrintService service = PrintServiceFactory.Create();

                    // 获取执行类
                    var executor = service.Find(printTask, this);
                    // The same preTask is passed to the start wait before Print and to the end
                    // wait inside the page handler.
                    var preTask = executor.GetPreTask(printTask);

                    printDoc.PrintPage += (sender, e) =>
                     {
                         printTask.PrintStartAsyncState.Set();
                         StartPrint(e, printTask);
                         executor.WaitForPrintEnd(preTask);
                     };

                    executor.WaitForPrintStart(preTask);
                    printDoc.Print();
                }
                return true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                LoggerFactory.GetLogger().ErrorAsync("GDI打印失败！", e);
                return false;
            }
        }


        protected virtual void StartPrint(System.Drawing.Printing.PrintPageEventArgs printPageEventArgs, PrintTask printTask)
        {

        }

        public string GetPrintAdapterId(PrintAction printAction)
        {
            return this.GetType().FullName + PrinterName;
        }
    }
}
