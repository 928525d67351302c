/*
 * Builds flow-document print tasks for a model. GetTasks asks the base for the filtered printers
 * and creates one PeltalinPrintDocument from the data provider and model. It then hands that
 * document CreateFlowDocuments plus a state array, so the flow documents are produced later. The
 * same document is cloned into copies tasks for each printer. The data provider also serves as the
 * printer filter passed to the base constructor.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public class FlowDocumentTemplateTaskCreator : PrintTaskCreator
    {
        private IXpsPrintDataProvider dataProvider;

        public FlowDocumentTemplateTaskCreator(PrintAction printAction, object printModel, IXpsPrintDataProvider dataProvider)
            : base(printAction, printModel, dataProvider)
        {
            this.dataProvider = dataProvider;
        }

        /// <summary>
        /// No template processor is used here, because the document comes from the data provider.
        /// </summary>
        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            return null;
        }

        private IEnumerable<FlowDocument> CreateFlowDocuments(object state)
        {
            IEnumerable<FlowDocument> result = null;
            // GetDocument runs through PrintInSTAThread.Run, and result is read right after Run
            // returns, so it stays null if the delegate has not assigned it by then.
            PrintInSTAThread.Run(() =>
            {
                // The state must be the two-element array built in GetTasks, with the provider at
                // index 0 and the model at index 1.
                object[] stateObject = (object[])state;
                IXpsPrintDataProvider dataprovider = (IXpsPrintDataProvider)stateObject[0];
                object printmodel = stateObject[1];
                result = dataprovider.GetDocument(printmodel);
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
                PeltalinPrintDocument doc = PeltalinPrintDocument.Create(dataProvider, printModel);
                doc.SetFlowDocumentCreator(CreateFlowDocuments, new object[] {dataProvider, printModel }); 
                printTask.PrintDocument = doc;
   
                foreach (IPrintAdapter printer in printers)
                {
                    // Every copy shares the same PeltalinPrintDocument instance, because CopyTask
                    // copies the reference.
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
