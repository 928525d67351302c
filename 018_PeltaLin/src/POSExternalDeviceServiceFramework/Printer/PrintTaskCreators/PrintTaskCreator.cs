/*
 * Base for building print tasks from a print action and a data model. It finds printer adapters
 * from configuration, narrows them with a filter, and creates tasks and copies of tasks.
 * Subclasses pick a template processor and pair printers with tasks in GetTasks.
 */
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System;
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public abstract class PrintTaskCreator
    {
        protected PrintAction printAction;
        protected object printModel;
        protected IPrinterFilter printerFilter;

        protected abstract ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters);
        public abstract List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies);

        public PrintTaskCreator(PrintAction printAction, object printModel, IPrinterFilter printerFilter)
        {
            this.printAction = printAction;
            this.printModel = printModel;
            this.printerFilter = printerFilter;
        }

        public PrintAction PrintAction
        {
            get
            {
                return printAction;
            }
        }

        public object PrintModel
        {
            get
            {
                return printModel;
            }
        }

        protected virtual PrintTask CreateTask()
        {
            // Each new task gets a fresh GUID as 32 digits without hyphens and the current local
            // time as its queue time.
            return new PrintTask
            {
                Id = Guid.NewGuid().ToString("N"),
                PrintAction = printAction,
                AddQueueTime = DateTime.Now,
                PrintDataSource = printModel,
            };
        }
        public virtual IEnumerable<PrintTask> MultipleTask(PrintTask printTask,int copies)
        {
            List<PrintTask> values = new List<PrintTask>();
            // A copies value of zero or less gives an empty list.
            for (int i = 0; i < copies; i++)
            {
                var dataTemp = CopyTask(printTask);
                values.Add(dataTemp);
            }

            return values;
        }
        protected virtual PrintTask CopyTask(PrintTask printTask)
        {
            // A copy gets its own Id but keeps the original's queue time, data source and document
            // references, so all copies share one document object.
            return new PrintTask
            {
                Id = Guid.NewGuid().ToString("N"),
                PrintAction = printTask.PrintAction,
                AddQueueTime = printTask.AddQueueTime,
                PrintDataSource = printTask.PrintDataSource,
                PrintDocument = printTask.PrintDocument,
                PrintDocuments = printTask.PrintDocuments
            };
        }

        public virtual IEnumerable<IPrintAdapter> GetPrintAdapters()
        {
            IEnumerable<IPrintAdapter> printAdapters = PrecheckPrinterAdapter(printAction, false);

            // Adapters are first narrowed by configuration and by their own Premise check, then by
            // printerFilter, which must not be null.
            printAdapters = printerFilter.Filter(printAdapters, printAction, printModel);
            return printAdapters;
        }

        protected virtual List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false)
        {
            var printAdapters = new List<IPrintAdapter>();
            // The configuration is resolved from the instance factory on every call.
            var config = PeltaLin.Core.InstanceFactory.Current.GetInstance<IPrintSettingsConfiguration>();
            foreach (var p in PrintAdapterFactory.CreatePrintersWithSettings(printAction, config))
            {
                // With isCashBox set, only adapters that also implement ICashBox are kept.
                if (isCashBox && !(p is ICashBox))
                {
                    continue;
                }

                if (p.Premise(printAction))
                {
                    printAdapters.Add(p);
                }
            }

            return printAdapters;
        }
    }
}
