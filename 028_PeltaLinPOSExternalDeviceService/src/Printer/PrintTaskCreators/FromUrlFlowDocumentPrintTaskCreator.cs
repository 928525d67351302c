/*
 * Prints a flow document loaded from an application resource URI as a device test page. GetTasks
 * resolves the printers through the filter and builds a PeltalinPrintDocument that carries the
 * stored CommonProperty. It registers CreateFlowDocuments with the URI so the XAML is loaded
 * later, adds two fixed text rows (a test heading and the current time) and 10-unit margins. It
 * then clones the task copies times per printer. SetCommonProperty must be called before GetTasks
 * for its value to reach the document. The name-based constructor targets one printer through the
 * nested PrinterNamePrinterFilter and passes no print model.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Resources;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public class FromUrlFlowDocumentPrintTaskCreator : PrintTaskCreator
    {
        private Uri _sourceUri;
        private CommonProperty commonProperty { get; set; }
        public FromUrlFlowDocumentPrintTaskCreator(Uri sourceUri,
            PrintAction printAction, object printModel, IPrinterFilter printerFilter)
            : base(printAction, printModel, printerFilter)
        {
            _sourceUri = sourceUri;
        }
        /// <summary>
        /// This constructor uses a null print model, so CreateTask sets PrintDataSource to null for
        /// these tasks.
        /// </summary>
        public FromUrlFlowDocumentPrintTaskCreator(Uri sourceUri,
            PrintAction printAction, string deviceName)
            : this(sourceUri, printAction, null, new PrinterNamePrinterFilter(deviceName))
        { }
        public void SetCommonProperty(CommonProperty commonProperty)
        {
            this.commonProperty = commonProperty;
        }

        /// <summary>
        /// Takes the URI as object to fit the state-based creator signature. Inside
        /// PrintInSTAThread.Run it reads the resource stream, parses it with XamlReader and wraps
        /// the single FlowDocument in a one-element array.
        /// </summary>
        private static IEnumerable<FlowDocument> CreateFlowDocuments(object sourceUri)
        {
            IEnumerable<FlowDocument> result = null;
            PrintInSTAThread.Run(() =>
            {
                StreamResourceInfo flowDocumentResource = System.Windows.Application.GetResourceStream((Uri)sourceUri);
                FlowDocument flowDocument = (FlowDocument)XamlReader.Load(flowDocumentResource?.Stream);
                result = new FlowDocument[] { flowDocument };
            });
            return result;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            List<KeyValuePair<IPrintAdapter, PrintTask>> result = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            IEnumerable<IPrintAdapter> printers = GetPrintAdapters();
            if (printers != null && printers.Any())
            {
                PrintTask printTask = CreateTask();
                PeltalinPrintDocument doc = new PeltalinPrintDocument() { CommonProperty = commonProperty };
                doc.SetFlowDocumentCreator(CreateFlowDocuments, _sourceUri);
                List<TemplateRow> docRows = new List<TemplateRow>();

                TemplateRow r1 = new TemplateRow();
                r1.Cells.Add(new TextCell("厨打设备打印测试！"));
                docRows.Add(r1);
                r1 = new TemplateRow();
                // The time is formatted as year-month-day with 24-hour hours, minutes and seconds,
                // taken once when GetTasks runs, so every copy shows the same time.
                r1.Cells.Add(new TextCell("打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                docRows.Add(r1);

                doc.Rows = docRows;
                doc.Margin = new System.Windows.Forms.Padding() { Left = 10, Right = 10, Top = 10, Bottom = 10 };
                printTask.PrintDocument = doc;

                foreach (IPrintAdapter printer in printers)
                {
                    var printTasks = MultipleTask(printTask, copies);
                    foreach (PrintTask task in printTasks)
                    {
                        result.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printer, task));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// No template processor is needed, because the content comes from the XAML resource and
        /// the fixed rows.
        /// </summary>
        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            return null;
        }

        /// <summary>
        /// 简单的打印机过滤器，按名称过滤
        /// </summary>
        private class PrinterNamePrinterFilter : IPrinterFilter
        {
            private string _printerName;

            public PrinterNamePrinterFilter(string printerName)
            {
                _printerName = printerName;
            }

            /// <summary>
            /// Returns at most one adapter: the first XPS or raw ticket printer whose PrinterName
            /// equals the configured name by ordinal, case-sensitive string equality. Other adapter
            /// types never match, and a null input or no match gives an empty sequence.
            /// </summary>
            public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
            {
                if (printers == null)
                    return Enumerable.Empty<IPrintAdapter>();
                //找到名字相同的Adapter
                IPrintAdapter targetPrinter = printers.Where(o =>
                (o.PrintAdapterType == PrintAdapterType.XpsPrinter && (o as XpsPrinter).PrinterName == _printerName) ||
                    (o.PrintAdapterType == PrintAdapterType.RawTicketPrinter && (o as RawPrinter).PrinterName == _printerName)
                ).FirstOrDefault();
                if (targetPrinter == null)
                    return Enumerable.Empty<IPrintAdapter>();
                return new List<IPrintAdapter>() { targetPrinter };
            }
        }
    }
}
