/*
 * Creates text-template print tasks. GetTasks splits the filtered printers into XPS printers and
 * all others. It picks a template processor for each group from the provider's template info. For
 * every printer it renders the document once and attaches it to all copies. Keeping the groups
 * apart lets XPS printers get driver-based rendering even when other printers are present.
 */
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// Maps the provider's template type to a processor. A null template info or an unlisted
        /// type falls through to the plain TemplateProcessor.
        /// </summary>
        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            TemplateInfo templateInfo = dataProvider.GetTemplateInfo(printAdapters);

            ITemplateProcessor templateProcessor = null;
            switch (templateInfo?.LabelPrintingTemplateType)
            {
                case TemplateProcessorType.CellJsonTemplate:
                    templateProcessor = new TemplateJsonProcessor();
                    break;
                case TemplateProcessorType.TagTextTemplate:
                    // All is true only when every adapter in the group is an XpsPrinter. GetTasks
                    // passes one group at a time, so for this template type the XPS group takes
                    // the drive processor and the other group the tag processor.
                    if (printAdapters.All(o => o is XpsPrinter))
                    {
                        //如果全部能打Xps,以驱动方式处理标签模板
                        templateProcessor = new TemplateDriveProcessor();
                    }
                    else
                    {
                        templateProcessor = new TemplateTagProcessor();
                    }
                    break;
                case TemplateProcessorType.TagDriveTemplate:
                    templateProcessor = new TemplateDriveProcessor();
                    break;
                default:

                    templateProcessor = new TemplateProcessor();
                    break;
            }
            return templateProcessor;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            List<KeyValuePair<IPrintAdapter, PrintTask>> result = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            IEnumerable<IPrintAdapter> printers = GetPrintAdapters();
            List<IPrintAdapter> xpsPrinters = new List<IPrintAdapter>();
            List<IPrintAdapter> normalPrinters = new List<IPrintAdapter>();
            // A null or empty printer result leaves both groups empty, and the method returns an
            // empty list.
            if (printers != null && printers.Any())
            {
                foreach (var printer in printers)
                {
                    if (printer is XpsPrinter)
                    {
                        xpsPrinters.Add(printer);
                    }
                    else
                    {
                        normalPrinters.Add(printer);
                    }
                }
            }
            if (xpsPrinters.Any())
            {
                ITemplateProcessor templateProcessor = GetTemplateProcessor(xpsPrinters);
                // There is one base task per group, so every clone in a group shares its
                // AddQueueTime and data source.
                PrintTask printTask = CreateTask();
                foreach (IPrintAdapter printer in xpsPrinters)
                {
                    var printTasks = MultipleTask(printTask, copies);
                    // The document is built on the first copy and reused for the rest, so
                    // rendering happens once per printer. With copies of 0, no document is built
                    // and no pair is added.
                    PeltalinPrintDocument doc = null;
                    foreach (PrintTask task in printTasks)
                    {
                        if (doc == null)
                            doc = templateProcessor.GetPeltalinPrintDocument(printer, printModel, dataProvider);
                        task.PrintDocument = doc;
                        result.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printer, task));
                    }
                }

            }
            // The same steps as the XPS branch, but with the processor chosen for non-XPS
            // printers.
            if (normalPrinters.Any())
            {
                ITemplateProcessor templateProcessor = GetTemplateProcessor(normalPrinters);
                PrintTask printTask = CreateTask();
                foreach (IPrintAdapter printer in normalPrinters)
                {
                    var printTasks = MultipleTask(printTask, copies);
                    PeltalinPrintDocument doc = null;
                    foreach (PrintTask task in printTasks)
                    {
                        if (doc == null)
                            doc = templateProcessor.GetPeltalinPrintDocument(printer, printModel, dataProvider);
                        task.PrintDocument = doc;
                        result.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printer, task));
                    }
                }
            }

            return result;
        }
    }

}
