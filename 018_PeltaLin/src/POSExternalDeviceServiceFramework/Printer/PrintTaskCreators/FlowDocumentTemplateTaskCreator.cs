/*
 * Turns one print model into print tasks whose document is a FlowDocument set built later by an
 * IXpsPrintDataProvider. GetTasks creates a single task and attaches a PeltalinPrintDocument to
 * it. The document holds a deferred creator and an object array of provider and model, which
 * CreateFlowDocuments unpacks. The provider's GetDocument runs on an STA thread because WPF flow
 * documents need one. The same task is then spread over every adapter through MultipleTask.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public class FlowDocumentTemplateTaskCreator : PrintTaskCreator
    {

        /// <summary>
        /// Kept separately from the base class copy so GetTasks can pass this provider to the
        /// document and to its deferred creator.
        /// </summary>
        private IXpsPrintDataProvider dataProvider;

        public FlowDocumentTemplateTaskCreator(PrintAction printAction, object printModel, IXpsPrintDataProvider dataProvider) : base(printAction, printModel, dataProvider)
        {
            this.dataProvider = dataProvider;
        }

        protected override ITemplateProcessor GetTemplateProcessor(IEnumerable<IPrintAdapter> printAdapters)
        {
            // GetTasks never calls this, so no template processor is involved; any caller gets
            // null.
            return null;
        }

        /// <summary>
        /// The state must be the object array that GetTasks builds: element 0 is the provider and
        /// element 1 is the model, otherwise the casts throw.
        /// </summary>
        private IEnumerable<FlowDocument> CreateFlowDocuments(object state)
        {
            IEnumerable<FlowDocument> result = null;
            // The result is read after Run returns, so it holds the provider's documents only if
            // Run waits for the delegate to finish.
            PrintInSTAThread.Run(() =>
            {
                var s = (object[])state;
                var dataProvider = (IXpsPrintDataProvider)(s[0]);
                var model = s[1];
                result = dataProvider.GetDocument(model);
            });
            return result;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies)
        {
            var printTasks = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            var printAdapters = GetPrintAdapters();
            // With no matching adapter the method returns an empty list and never builds a
            // document.
            if (printAdapters != null && printAdapters.Any())
            {
                var task = CreateTask();
                var xpsDocument = PeltalinPrintDocument.Create(dataProvider, printModel);
                // The creator is stored, not called here, so GetDocument runs only when the print
                // document asks for its flow documents.
                xpsDocument.SetFlowDocumentCreator(CreateFlowDocuments, new object[] { dataProvider, printModel });
                task.PrintDocument = xpsDocument;
                foreach (var printAdapter in printAdapters)
                {
                    // MultipleTask is called once per adapter, and each yielded task becomes its
                    // own adapter/task pair in the result.
                    foreach (var copyTask in MultipleTask(task, copies))
                    {
                        printTasks.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printAdapter, copyTask));
                    }
                }
            }
            return printTasks;
        }
    }
}
