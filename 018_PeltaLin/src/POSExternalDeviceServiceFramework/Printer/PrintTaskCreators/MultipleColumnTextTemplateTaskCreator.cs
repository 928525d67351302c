/*
 * Prints many models packed together on shared pages, such as a grid of labels. Each model is
 * repeated as many times as its print quantity, and each copy gets a running slot index. The slots
 * are then cut into pages of columnNum × rowNum. Each page becomes one task per adapter, with
 * documents produced by the template processor from that page's models. The base class receives
 * only the first model.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public class MultipleColumnTextTemplateTaskCreator : TextTemplateTaskCreator
    {
        private IEnumerable<object> printModels;
        public MultipleColumnTextTemplateTaskCreator(PrintAction printAction, IEnumerable<object> printModels, ITextTemplatePrintDataProvider dataProvider) : base(printAction, printModels?.FirstOrDefault(), dataProvider)
        {
            this.printModels = printModels;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies = 1)
        {
            // Extra copies are refused; repetition comes only from the provider's per-model print
            // quantity. Zero or negative values pass and are ignored.
            if (copies > 1)
                throw new System.ArgumentException(nameof(copies));
            // Keys run from 0 to the total slot count minus one, so the pages below can step
            // through them by index.
            var templatePrintModelList = new Dictionary<int, TemplatePrintModelStruct>();
            int index = 0;
            int categoryCount = 0;
            foreach (var printModel in printModels)
            {
                categoryCount++;
                var templatePrintModel = new TemplatePrintModelStruct() { model = printModel };
                // GetPrintQuantity is evaluated again on every pass, and null counts as 1.
                // Example: model A with quantity 2 and model B with null give slots 0:A, 1:A, 2:B,
                // so categoryCount is 2 and index is 3. A quantity of 0 adds no slot but still
                // counts the model.
                for (int printPageIndex = 1; printPageIndex <= (dataProvider.GetPrintQuantity(printModel) ?? 1); printPageIndex++)
                {
                    templatePrintModelList.Add(index, templatePrintModel);
                    index++;
                }
            }
            //通知品类商品数量和打印总页数。
            dataProvider.SetPrintTotalQuantity(categoryCount, index);
            var printTasks = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            var printAdapters = GetPrintAdapters();
            if (printAdapters.Any())
            {
                // Example: columnNum 2 and rowNum 3 give 6 slots per page. Then 14 slots become
                // pages 0–5, 6–11 and 12–13, and a missing margin object means 1 slot per page.
                var rowNumPage = (dataProvider.MarginWithGraphicsUnit?.columnNum ?? 1) * (dataProvider.MarginWithGraphicsUnit?.rowNum ?? 1);
                for (int i = 0; i < templatePrintModelList.Count; i += rowNumPage)
                {
                    List<TemplatePrintModelStruct> dataSource = new List<TemplatePrintModelStruct>();
                    for (int j = 0; j < rowNumPage; j++)
                    {
                        // Guards the last page, which can hold fewer slots than a full page.
                        if (templatePrintModelList.ContainsKey(i + j))
                        {
                            dataSource.Add(templatePrintModelList[i + j]);
                        }
                    }
                    var templateProcessor = GetTemplateProcessor(printAdapters);
                    var task = CreateTask();
                    task.PrintDataSource = dataSource;
                    foreach (var printAdapter in printAdapters)
                    {
                        // Each adapter gets its own copy of the page task, so each one holds the
                        // documents rendered for that adapter.
                        var copyTask = CopyTask(task);
                        copyTask.PrintDocuments = templateProcessor.GetPeltalinPrintDocuments(printAdapter, dataSource, dataProvider);
                        printTasks.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printAdapter, copyTask));
                    }
                }
            }
            return printTasks;
        }

    }
}
