/*
 * Builds test print tasks whose FlowDocument is loaded as XAML from an application resource URI,
 * together with two fixed text rows. The rows are a test heading and the time the tasks were
 * built. Callers either pass a printer filter, or pass a device name, in which case the nested
 * filter keeps the first XPS or raw printer with exactly that name. GetTasks builds one document
 * holding the URI, the rows, 10-unit margins and any common property already set. The task that
 * carries it is then paired with every adapter for each task MultipleTask yields.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public class FromUrlFlowDocumentPrintTaskCreator : PrintTaskCreator
    {
        /// <summary>
        /// Handed to the static CreateFlowDocuments as its state object when the document needs its
        /// content.
        /// </summary>
        Uri _sourceUri;

        public FromUrlFlowDocumentPrintTaskCreator(Uri sourceUri, PrintAction printAction, object printModel, IPrinterFilter printerFilter) : base(printAction, printModel, printerFilter)
        {
            _sourceUri = sourceUri;
        }

        /// <summary>
        /// 给出打印设备名称的方法来构造FromUrlFlowDocumentPrintTaskCreator
        /// </summary>
        /// <param name="sourceUri">Uri对象</param>
        /// <param name="printAction">打印动作</param>
        /// <param name="deviceName">打印设备名称</param>
        public FromUrlFlowDocumentPrintTaskCreator(Uri sourceUri, PrintAction printAction, string deviceName) :
            this(sourceUri, printAction, null, new PrinterNamePrinterFilter(deviceName))
        {

        }

        /// <summary>
        /// 通用属性
        /// </summary>
        public void SetCommonProperty(CommonProperty commonProperty)
        {
            // Read only when GetTasks builds the document, so it must be called before GetTasks;
            // documents already built keep the earlier value.
            this.commonProperty = commonProperty;
        }

        /// <summary>
        /// Null until SetCommonProperty is called, and then passed to the document as it is.
        /// </summary>
        private CommonProperty commonProperty { get; set; }


        /// <summary>
        /// The state must be a Uri. If GetResourceStream finds nothing, the null-conditional passes
        /// null to XamlReader.Load. A XAML root that is not a FlowDocument makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private static IEnumerable<FlowDocument> CreateFlowDocuments(object sourceUri)
        {
            IEnumerable<FlowDocument> result = null;
            PrintAdapter.BasePrinters.PrintInSTAThread.Run(() =>
            {
                // Loading happens inside the STA runner because WPF objects must be created on an
                // STA thread.
                var flowDocument = (FlowDocument)XamlReader.Load(Application.GetResourceStream((Uri)sourceUri)?.Stream);
                result = new FlowDocument[] { flowDocument };
            });
            return result;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            var printTasks = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            var printAdapters = GetPrintAdapters();
            // No adapter after filtering, for example an unknown device name, gives an empty task
            // list.
            if (printAdapters != null && printAdapters.Any())
            {
                var task = CreateTask();
                var flowDocument = new PeltalinPrintDocument() { CommonProperty = commonProperty };
                flowDocument.SetFlowDocumentCreator(CreateFlowDocuments, _sourceUri);
                //表格
                var templaterows = new List<TemplateRow>();
                templaterows.Add(new TemplateRow()
                {
                    Cells =
                    {
                        new TextCell("厨打设备打印测试！")
                    }
                });
                templaterows.Add(new TemplateRow()
                {
                    Cells =
                    {
                        new TextCell("打印时间："+DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                    }
                });
                flowDocument.Rows = templaterows;
                // The margin is a WinForms Padding of 10 on each side, set directly rather than
                // taken from any provider.
                flowDocument.Margin = new System.Windows.Forms.Padding() { Left = 10, Right = 10, Top = 10, Bottom = 10 };

                task.PrintDocument = flowDocument;
                foreach (var printAdapter in printAdapters)
                {
                    foreach (var copyTask in MultipleTask(task, copies))
                    {
                        printTasks.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printAdapter, copyTask));
                    }
                }
            }
            return printTasks;
        }

        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            // This creator never uses a template processor, and GetTasks does not call this.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 工具类
        /// </summary>
        class PrinterNamePrinterFilter : IPrinterFilter
        {
            /// <summary>
            /// Compared with ==, so matching is ordinal and case-sensitive.
            /// </summary>
            string _printerName;
            public PrinterNamePrinterFilter(string printerName)
            {
                _printerName = printerName;
            }

            /// <summary>
            /// Returns at most one adapter, or an empty sequence when the input is null or nothing
            /// matches.
            /// </summary>
            public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
            {
                if (printers == null)
                    return Enumerable.Empty<IPrintAdapter>();
                // The adapter type is tested before each cast, so other adapter types are skipped
                // instead of throwing. When several printers share the name, only the first is
                // kept.
                var printer = printers.Where(o => (o.PrintAdapterType == PrintAdapterType.XpsPrinter && ((PrintAdapter.BasePrinters.XpsPrinter)o).PrinterName == _printerName) || (o.PrintAdapterType == PrintAdapterType.RawTicketPrinter && ((PrintAdapter.BasePrinters.RawPrinter)o).PrinterName == _printerName)).FirstOrDefault();
                if (printer == null)
                    return Enumerable.Empty<IPrintAdapter>();
                return new List<IPrintAdapter>() { printer };
            }
        }
    }
}
