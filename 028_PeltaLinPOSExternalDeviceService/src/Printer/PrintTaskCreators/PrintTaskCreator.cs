/*
 * Base class for turning a print action and model into (printer, task) pairs. Subclasses implement
 * GetTasks and choose a template processor. They get printers from GetPrintAdapters, which builds
 * the configured adapters for the action, keeps those whose Premise accepts it, then applies the
 * filter. CreateTask and CopyTask stamp fresh ids, and MultipleTask uses CopyTask to fan one task
 * out into copies.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Id is a new GUID written as 32 hex digits without hyphens, and AddQueueTime is the local
        /// time of creation.
        /// </summary>
        protected virtual PrintTask CreateTask()
        {
            PrintTask task = new PrintTask()
            {
                Id = Guid.NewGuid().ToString("N"),
                PrintAction = printAction,
                AddQueueTime = DateTime.Now,
                PrintDataSource = printModel
            };
            return task;
        }
        /// <summary>
        /// Returns copies separate task objects; a copies value of 0 or less gives an empty list.
        /// </summary>
        public virtual IEnumerable<PrintTask> MultipleTask(PrintTask printTask, int copies)
        {
            List<PrintTask> taskList = new List<PrintTask>();
            for (int m = 0; m < copies; m++)
            {
                PrintTask newTask = CopyTask(printTask);
                taskList.Add(newTask);
            }
            return taskList;
        }
        /// <summary>
        /// Only the id is new. The queue time, data source and document references are carried
        /// over, so clones share the same document objects.
        /// </summary>
        protected virtual PrintTask CopyTask(PrintTask printTask)
        {
            PrintTask task = new PrintTask()
            {
                Id = Guid.NewGuid().ToString("N"),
                PrintAction = printTask.PrintAction,
                AddQueueTime = printTask.AddQueueTime,
                PrintDataSource = printTask.PrintDataSource,
                PrintDocument = printTask.PrintDocument,
                PrintDocuments = printTask.PrintDocuments
            };
            return task;
        }

        /// <summary>
        /// The filter receives the pre-checked list along with the action and model, and its result
        /// is returned unchanged.
        /// </summary>
        public virtual IEnumerable<IPrintAdapter> GetPrintAdapters()
        {
            IEnumerable<IPrintAdapter> printers = PrecheckPrinterAdapter(printAction);
            printers = printerFilter.Filter(printers, printAction, printModel);
            return printers;
        }

        /// <summary>
        /// Configuration is resolved through InstanceFactory on each call, and fresh adapters are
        /// created from it. When isCashBox is true, only adapters implementing ICashBox are
        /// considered.
        /// </summary>
        protected virtual List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false)
        {
            List<IPrintAdapter> enablePrinters = new List<IPrintAdapter>();

            var configuration = InstanceFactory.Current.GetInstance<IPrintSettingsConfiguration>(null);
            var currentPrinters = PrintAdapterFactory.CreatePrintersWithSettings(printAction, configuration);

            foreach (IPrintAdapter printer in currentPrinters)
            {
                if (isCashBox && !(printer is ICashBox))
                    continue;
                // Adapters whose Premise returns false for this action are left out.
                if (printer.Premise(printAction))
                {
                    enablePrinters.Add(printer);
                }
            }
            return enablePrinters;
        }
    }
}
