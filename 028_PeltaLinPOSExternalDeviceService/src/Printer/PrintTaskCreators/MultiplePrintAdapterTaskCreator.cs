/*
 * Sends an already built task to a given list of printers, making copies clones of it for each
 * printer without any printer lookup or filtering.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Linq;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    class MultiplePrintAdapterTaskCreator : PrintTaskCreator
    {
        private PrintTask printTask;
        private IEnumerable<IPrintAdapter> printers;
        /// <summary>
        /// The base receives the task's action, its data source as model and no printer filter, so
        /// this class does not use the base GetPrintAdapters.
        /// </summary>
        public MultiplePrintAdapterTaskCreator(PrintTask printTask, IEnumerable<IPrintAdapter> printers)
            : base(printTask.PrintAction, printTask.PrintDataSource, null)
        {
            this.printTask = printTask;
            this.printers = printers;
        }
        /// <summary>
        /// No processor is needed, because the existing task already carries its documents.
        /// </summary>
        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            return null;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            List<KeyValuePair<IPrintAdapter, PrintTask>> result = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            if (printers.Any())
            {
                foreach (IPrintAdapter printer in printers)
                {
                    // The clones share the original task's documents and data source.
                    var printTasks = MultipleTask(printTask, copies);
                    foreach (PrintTask task in printTasks)
                    {
                        result.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printer, task));
                    }
                }
            }
            return result;
        }
    }
}
