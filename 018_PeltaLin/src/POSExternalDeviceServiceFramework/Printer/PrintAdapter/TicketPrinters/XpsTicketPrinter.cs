/*
 * Prints a task's flow documents to a named printer through the WPF XPS pipeline, fitting each
 * document to the printer's imageable area first. The whole job runs inside PrintInSTAThread.Run.
 * It reads the printer capabilities once. Then, for each document, it clamps the page size, sets
 * the ticket's media size and the paginator size, widens the padding to cover the non-printable
 * edges and writes the document out. A finally block logs success or failure with the task
 * serialized to JSON.
 */
using System;
using System.Linq;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System.IO.Ports;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XpsTicketPrinter : XpsPrinter
    {
        public XpsTicketPrinter() : base(PrintAdapterType.XpsPrinter)
        {
        }

        /// <summary>
        /// Returns false when the task, its document or its flow content is missing, when the
        /// printer reports no imageable area, or when Run throws out to this method.
        /// </summary>
        public override bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            msg = "";
            try
            {
                var success = false;

                // success is captured by the delegate and read after Run returns.
                PrintInSTAThread.Run(() =>
                {
                    try
                    {
                        if (printTask == null || printTask.PrintDocument == null || printTask.PrintDocument.FlowDocument == null)
                        {
                            success = false;
                            return;
                        }

                        // The FlowDocument property is cast to a sequence, and each element is
                        // printed on its own.
                        var documents = (System.Collections.Generic.IEnumerable<FlowDocument>)printTask.PrintDocument.FlowDocument;

                        var printQueue = RawPrinterHelper.GetPrintQueue(PrinterName);

                        // 获取当前打印机支持的最大打印范围。
                        var printerCapabilities = printQueue.GetPrintCapabilities();

                        var imageableArea = printerCapabilities.PageImageableArea;

                        if (imageableArea == null)
                        {
                            return;
                        }

                        success = true;

                        foreach (var document in documents)
                        {
                            // A new writer is created for each document, so each document is
                            // written separately with its own ticket settings.
                            var xpsWriter = PrintQueue.CreateXpsDocumentWriter(printQueue);

                            var printTicket = printQueue.UserPrintTicket;

                            var paginatorSource = (document as IDocumentPaginatorSource).DocumentPaginator;
                            // An unset (NaN) width takes the full imageable width; a set width is
                            // clamped to it, so 320 with an extent of 300 becomes 300. Height is
                            // handled the same way.
                            if (Double.IsNaN(document.PageWidth))
                            {
                                document.PageWidth = imageableArea.ExtentWidth;
                            }
                            else
                            {
                                // 矫正可打印范围。
                                document.PageWidth = Math.Min(imageableArea.ExtentWidth, document.PageWidth);
                            }
                            if (Double.IsNaN(document.PageHeight))
                            {
                                document.PageHeight = imageableArea.ExtentHeight;
                            }
                            else
                            {
                                document.PageHeight = Math.Min(imageableArea.ExtentHeight, document.PageHeight);
                            }

                            // 修改为标签打印纸张。
                            printTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.Unknown, document.PageWidth, document.PageHeight);

                            // 设置打印数据大小。
                            paginatorSource.PageSize = new Size(document.PageWidth, document.PageHeight);

                            // 设置打印区域大小。
                            var padding = document.PagePadding;

                            // Each side's padding is at least the printer's non-printable margin:
                            // left and top use the imageable origin, and right and bottom use the
                            // media size minus origin plus extent. With origin 10, extent 280 and
                            // page width 280, the right gap is 280 − 290 = −10, so the document's
                            // own right padding is used.
                            document.PagePadding = new Thickness(
                                left: Math.Max(imageableArea.OriginWidth, padding.Left),              // 左边距。
                                top: Math.Max(imageableArea.OriginHeight, padding.Top),              // 上边距。

                                // 右边距。
                                right: Math.Max((double)printTicket.PageMediaSize.Width.Value -
                                (imageableArea.OriginWidth + imageableArea.ExtentWidth), padding.Right),

                                // 下边距。
                                bottom: Math.Max((double)printTicket.PageMediaSize.Height.Value -
                                (imageableArea.OriginHeight + imageableArea.ExtentHeight), padding.Bottom)
                                );

                            // An infinite column width keeps the flow document in a single column
                            // across the page, and the fixed font family replaces any font set on
                            // the document.
                            document.ColumnWidth = System.Double.PositiveInfinity;
                            document.FontFamily = new FontFamily("微软雅黑");

                            xpsWriter.Write(paginatorSource, printTicket);
                        }
                    }
                    finally
                    {
                        // The log entry includes the whole task as JSON; an early return before
                        // the loop is logged as a failure.
                        if (success)
                        {
                            LoggerFactory.GetLogger().Info($"【打印服务】XpsTicketPrinter打印成功：打印内容:{JsonHelper.ToJson(printTask)}");
                        }
                        else
                        {
                            LoggerFactory.GetLogger().Error($"【打印服务】XpsTicketPrinter打印失败：打印内容:{JsonHelper.ToJson(printTask)}");
                        }
                    }
                });

                return success;
            }
            catch
            {
                return false;
            }
        }

    }
}
