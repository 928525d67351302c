/*
 * Prints a task's WPF flow documents to a print queue as XPS, using one writer per document. The
 * work runs in a delegate passed to ThreadManager.OnUiThread, and the result comes from
 * printSuccess as that delegate sets it. Each document is shrunk to the printer's imageable
 * extent, the ticket's media size is set to match, and the padding is widened to at least the
 * printer's unprintable margins.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Infrastructure.Threading;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XpsTicketPrinter : XpsPrinter
    {
        public XpsTicketPrinter() : base(PrintAdapterType.XpsPrinter) { }


        public override bool Print(PrintTask printTask,out string msg)
        {
            msg = "";
            try
            {
                bool printSuccess = false;
                ThreadManager.OnUiThread(() =>
                {
                    if (printTask?.PrintDocument == null || printTask.PrintDocument.FlowDocument == null)
                    {
                        printSuccess = false;
                        return;
                    }

                    var documents = printTask.PrintDocument.FlowDocument;
                    var queue = RawPrinterHelper.GetPrintQueue(PrinterName);
                    var capability = queue.GetPrintCapabilities();
                    var area = capability.PageImageableArea;
                    // Without an imageable area nothing is printed and printSuccess stays false.
                    if (area == null) return;
                    printSuccess = true;
                    foreach (var document in documents)
                    {
                        var writer = System.Printing.PrintQueue.CreateXpsDocumentWriter(queue);
                        PrintTicket ticket = queue.UserPrintTicket;
                        var paginator = (document as IDocumentPaginatorSource).DocumentPaginator;

                        // Page size is clamped to the extent: a page 400 wide on an area 280 wide
                        // becomes 280, while a narrower page keeps its width.
                        document.PageWidth = Math.Min(area.ExtentWidth, document.PageWidth);
                        document.PageHeight = Math.Min(area.ExtentHeight, document.PageHeight);

                        ticket.PageMediaSize = new PageMediaSize(
                                        PageMediaSizeName.Unknown,
                                        document.PageWidth,
                                        document.PageHeight);

                        paginator.PageSize = new Size(document.PageWidth, document.PageHeight);

                        Thickness padding = document.PagePadding;
                        // Each side takes the larger of the document's padding and the printer
                        // margin. Left and top are the area origin; right and bottom are the media
                        // size minus origin plus extent. With a media width of 300, origin 10 and
                        // extent 280, the right margin is 10, so a right padding of 5 becomes 10.
                        document.PagePadding = new Thickness(
                                       Math.Max(area.OriginWidth, padding.Left),
                                       Math.Max(area.OriginHeight, padding.Top),
                                       Math.Max((double)(ticket.PageMediaSize.Width - (area.OriginWidth + area.ExtentWidth)), padding.Right),
                                       Math.Max((double)(ticket.PageMediaSize.Height - (area.OriginHeight + area.ExtentHeight)), padding.Bottom));

                        // An infinite column width keeps the flow document in a single column
                        // across the page.
                        document.ColumnWidth = double.PositiveInfinity;
                        document.FontFamily = new System.Windows.Media.FontFamily("微软雅黑");
                        writer.Write(paginator, ticket);
                    }
                }, false, System.Windows.Threading.DispatcherPriority.Background);
                return printSuccess;
            }
            catch
            {
                // Any exception reaching here yields false with msg left empty.
                return false;
            }
        }
    }
}
