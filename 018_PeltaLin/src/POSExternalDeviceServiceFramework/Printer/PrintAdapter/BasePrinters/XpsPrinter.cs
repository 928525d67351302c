/*
 * Prints a task's FlowDocument to a named Windows printer through an XPS document writer. The work
 * runs in a lambda given to PrintInSTAThread.Run, which suits WPF printing objects that need an
 * STA thread. Before writing, it sizes the paginator to the printer's media and widens the page
 * padding to at least the printer's non-printable margins. The outcome is logged either way. Any
 * exception makes Print return false, and msg stays empty.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// XPS打印
    /// </summary>
    public class XpsPrinter : BasePrinter, IPrintAdapter
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string PrinterName { get; protected internal set; }

        /// <summary>
        /// 初始化XPS打印
        /// </summary>
        public XpsPrinter() : this(PrintAdapterType.XpsPrinter) { }

        /// <summary>
        /// 初始化XPS打印
        /// </summary>
        /// <param name="adapterType">打印适配器类型</param>
        public XpsPrinter(PrintAdapterType adapterType) : base(adapterType) { }

        /// <summary>
        /// 检查XPS打印适配器的工作环境是否齐备
        /// </summary>
        /// <param name="printAction">打印动作</param>
        /// <returns>如果XPS打印适配器的工作环境齐备返回<see cref="true">true</see>，否则返回<see cref="false">false</see>。</returns>
        public virtual bool Premise(PrintAction printAction)
        {
            // An empty name cannot match an installed printer.
            if (string.IsNullOrEmpty(this.PrinterName))
            {
                return false;
            }
            // The name must exactly match one entry in RawPrinterHelper.PrinterNames.
            if (!RawPrinterHelper.PrinterNames.Contains(this.PrinterName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 打印打印任务
        /// </summary>
        /// <param name="queue">打印任务队列</param>
        /// <param name="printTask">打印任务</param>
        /// <param name="msg">输出参数，打印失败原因</param>
        /// <returns>如果打印成功返回<see cref="true">true</see>，否则返回<see cref="false">false</see>。</returns>
        public virtual bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            msg = "";
            try
            {
                // isPrinted is captured by the lambda and is the value Print returns.
                bool isPrinted = false;
                PrintInSTAThread.Run(() =>
                {
                    try
                    {
                        // Missing task, document or FlowDocument fails the print; the finally
                        // block still logs the failure.
                        if (printTask == null ||
                            printTask.PrintDocument == null ||
                            printTask.PrintDocument.FlowDocument == null)
                        {
                            isPrinted = false;
                            return;
                        }
                        // Only the first FlowDocument is printed.
                        var doc = ((System.Collections.Generic.IEnumerable<FlowDocument>)printTask.PrintDocument.FlowDocument).FirstOrDefault();
                        var pqueue = RawPrinterHelper.GetPrintQueue(this.PrinterName);
                        var xpsWriter = PrintQueue.CreateXpsDocumentWriter(pqueue);
                        // The imageable area describes where the printer can physically print;
                        // without it the document is not laid out.
                        PageImageableArea area = pqueue.GetPrintCapabilities().PageImageableArea;
                        PrintTicket ticket = pqueue.UserPrintTicket;
                        if (area != null)
                        {
                            var paginator = ((IDocumentPaginatorSource)doc).DocumentPaginator;
                            // The page size comes from the user print ticket's media size, in the
                            // same device-independent units as the imageable area.
                            paginator.PageSize = new Size((double)ticket.PageMediaSize.Width.Value, (double)ticket.PageMediaSize.Height.Value);
                            Thickness sz = doc.PagePadding;
                            // Each side becomes the larger of the document's own padding and the
                            // printer's non-printable band. For example, with media width 800,
                            // OriginWidth 20 and ExtentWidth 760, the right band is
                            // 800-(20+760)=20. A document right padding of 10 becomes 20.
                            doc.PagePadding = new Thickness(Math.Max(area.OriginWidth, sz.Left),
                                Math.Max(area.OriginHeight, sz.Top),
                                Math.Max((double)ticket.PageMediaSize.Width.Value - (area.OriginWidth + area.ExtentWidth), sz.Right),
                                Math.Max((double)ticket.PageMediaSize.Height.Value - (area.OriginHeight + area.ExtentHeight), sz.Bottom));
                            // An infinite column width makes the content flow in a single column
                            // across the page instead of splitting into columns.
                            doc.ColumnWidth = double.PositiveInfinity;
                            // The font is set on the whole document after layout settings,
                            // overriding its own font family.
                            doc.FontFamily = new FontFamily("微软雅黑");
                            xpsWriter.Write(paginator);
                            isPrinted = true;
                        }
                        else
                        {
                            // A printer without imageable-area information counts as a failed
                            // print.
                            isPrinted = false;
                        }
                    }
                    finally
                    {
                        // Runs even when the lambda throws, so every attempt is logged. An
                        // exception leaves isPrinted false and is logged as a failure.
                        if (isPrinted)
                        {
                            // The whole task is serialized to JSON for the log, including its
                            // document content.
                            LoggerFactory.GetLogger().Info(string.Format("【打印服务】XpsPrinter打印成功：打印内容:{0}", JsonHelper.ToJson(printTask)));
                        }
                        else
                        {
                            LoggerFactory.GetLogger().Error(string.Format("【打印服务】XpsPrinter打印失败：打印内容:{0}", JsonHelper.ToJson(printTask)));
                        }
                    }
                });
                return isPrinted;
            }
            catch
            {
                // Any exception, including those rethrown by PrintInSTAThread.Run, becomes a false
                // result with an empty msg.
                return false;
            }
        }

        public override string GetPrintAdapterId()
        {
            // Appending PrinterName gives each named printer its own id, even when several
            // printers use the same adapter type.
            return this.GetType().FullName + PrinterName;
        }
    }
}
