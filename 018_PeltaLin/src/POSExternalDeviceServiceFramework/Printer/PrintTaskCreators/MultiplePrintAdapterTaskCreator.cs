/*
 * Sends one existing print task to several given printers, adding for every printer the requested
 * number of copies, each paired with that printer. No printer lookup, filtering or template
 * processing takes place, so the copies carry whatever document the original task holds.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    /// <summary>
    /// 多个打印机ID（相同模版的）
    /// </summary>
    internal class MultiplePrintAdapterTaskCreator : PrintTaskCreator
    {
        private PrintTask printTask;
        private IEnumerable<IPrintAdapter> printers;

        public MultiplePrintAdapterTaskCreator(PrintTask printTask, IEnumerable<IPrintAdapter> printers)
            : base(printTask.PrintAction, printTask.PrintDataSource, null)
        {
            // The base receives a null filter, so GetPrintAdapters must not be called on this
            // creator.
            this.printTask = printTask;
            this.printers = printers;
        }

        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            return null;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            List<KeyValuePair<IPrintAdapter, PrintTask>> retTasks = new List<KeyValuePair<IPrintAdapter, PrintTask>>();

            if (printers.Any())
            {
                foreach (var p in printers)
                {
                    // Printers form the outer loop: two printers and three copies give six pairs,
                    // with the first printer's three first.
                    foreach (var t in MultipleTask(printTask, copies))
                    {
                        retTasks.Add(new KeyValuePair<IPrintAdapter, PrintTask>(p, t));
                    }
                }
            }

            return retTasks;
        }
    }
}
