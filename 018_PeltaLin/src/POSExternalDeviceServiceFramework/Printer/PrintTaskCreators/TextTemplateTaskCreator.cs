/*
 * Builds print tasks for a text-template print. Adapters are split into XPS printers and the rest,
 * and each group gets a template processor chosen from the template type the data provider
 * reports. For each printer, one document is rendered and shared by all of that printer's copies.
 * The data provider also serves as the base class's printer filter, and XPS tasks are listed
 * before the others.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public class TextTemplateTaskCreator : PrintTaskCreator
    {
        protected ITextTemplatePrintDataProvider dataProvider;

        public TextTemplateTaskCreator(PrintAction printAction, object printModel, ITextTemplatePrintDataProvider dataProvider)
            : base(printAction, printModel, dataProvider)
        {
            this.dataProvider = dataProvider;
        }

        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            ITemplateProcessor templateProcessor = null;
            // Missing template info, a missing template type or any unlisted type falls back to
            // the line-text TemplateProcessor.
            var templateType = dataProvider.GetTemplateInfo(printAdapters)?.LabelPrintingTemplateType;
            if (templateType != null)
            {
                switch (templateType)
                {
                    case TemplateProcessorType.LineTextTemplate:
                        templateProcessor = new TemplateProcessor();
                        break;
                    case TemplateProcessorType.CellJsonTemplate:
                        templateProcessor = new TemplateJsonProcessor();
                        break;
                    case TemplateProcessorType.TagTextTemplate:
                        // A tag text template goes to TemplateDriveProcessor only when every
                        // adapter in the group is an XPS printer; otherwise it goes to
                        // TemplateTagProcessor. Because GetTasks groups the adapters, the XPS
                        // group always takes the drawing path.
                        if (printAdapters.All(o => o is XpsPrinter))
                        {
                            // 绘制
                            templateProcessor = new TemplateDriveProcessor();
                            break;
                        }
                        templateProcessor = new TemplateTagProcessor();
                        break;
                    case TemplateProcessorType.TagDriveTemplate:
                        templateProcessor = new TemplateDriveProcessor();
                        break;
                    default:
                        templateProcessor = new TemplateProcessor();
                        break;
                }
            }
            else
            {
                templateProcessor = new TemplateProcessor();
            }
            return templateProcessor;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            List<KeyValuePair<IPrintAdapter, PrintTask>> tasks = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            IEnumerable<IPrintAdapter> printAdapters = GetPrintAdapters();
            var xpsPrinters = new List<IPrintAdapter>();
            var otherPrinters = new List<IPrintAdapter>();
            // A null or empty adapter list leaves both groups empty, and no tasks are returned.
            if (printAdapters != null && printAdapters.Any())
            {
                foreach (var p in printAdapters)
                {
                    if (p is XpsPrinter)
                    {
                        xpsPrinters.Add(p);
                    }
                    else
                    {
                        otherPrinters.Add(p);
                    }
                }
            }

            // 先处理XPS
            if (xpsPrinters.Any())
            {
                var xpsTemplateProcessor = GetTemplateProcessor(xpsPrinters);
                // One base task is created per group, so every copy in the group shares its queue
                // time.
                var printTask = CreateTask();
                foreach (var p in xpsPrinters)
                {
                    // MultipleTask runs once per printer, so each printer gets its own copies with
                    // distinct Ids.
                    var tempTasks = MultipleTask(printTask, copies);
                    TemplateAnalyzer.PeltalinPrintDocument peltalinPrintDocument = null;
                    foreach (var task in tempTasks)
                    {
                        // The document is built on the first copy for each printer and reused for
                        // the rest. With zero copies nothing is built, and each printer gets its
                        // own document.
                        if (peltalinPrintDocument == null)
                        {
                            peltalinPrintDocument = xpsTemplateProcessor.GetPeltalinPrintDocument(p, printModel, dataProvider);
                        }
                        task.PrintDocument = peltalinPrintDocument;
                        tasks.Add(new KeyValuePair<IPrintAdapter, PrintTask>(p, task));
                    }
                }
            }

            // 处理其它
            if (otherPrinters.Any())
            {
                // The remaining printers can be of different kinds but all share the one processor
                // chosen for this group.
                var otherTemplateProcessor = GetTemplateProcessor(otherPrinters);
                var printTask = CreateTask();
                foreach (var p in otherPrinters)
                {
                    var tempTasks = MultipleTask(printTask, copies);
                    TemplateAnalyzer.PeltalinPrintDocument peltalinPrintDocument = null;
                    foreach (var task in tempTasks)
                    {
                        if (peltalinPrintDocument == null)
                        {
                            peltalinPrintDocument = otherTemplateProcessor.GetPeltalinPrintDocument(p, printModel, dataProvider);
                        }
                        task.PrintDocument = peltalinPrintDocument;
                        tasks.Add(new KeyValuePair<IPrintAdapter, PrintTask>(p, task));
                    }
                }
            }

            return tasks;
        }
    }
}
