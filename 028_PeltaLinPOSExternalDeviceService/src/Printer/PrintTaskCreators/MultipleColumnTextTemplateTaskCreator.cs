/*
 * Prints a batch of label models laid out several to a sheet. GetTasks first expands each model
 * into numbered slots according to its print quantity, and reports the model and slot totals to
 * the data provider. It then groups consecutive slots into chunks of columnNum × rowNum. For each
 * chunk it makes one task per printer, whose documents the template processor renders for that
 * printer. The first model is passed to the base as the single print model.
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
using System.Linq;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators
{
    public class MultipleColumnTextTemplateTaskCreator : TextTemplateTaskCreator
    {
        private IEnumerable<object> printModels;
        public MultipleColumnTextTemplateTaskCreator(PrintAction printAction, IEnumerable<object> printModels,
            ITextTemplatePrintDataProvider dataProvider)
            : base(printAction,
                  printModels?.FirstOrDefault(), dataProvider)
        {
            this.printModels = printModels;
        }

        public override List<KeyValuePair<IPrintAdapter, PrintTask>> GetTasks(int copies = 1)
        {
            // Only one copy is allowed, because repetition comes from each model's print quantity.
            if (copies > 1)
                throw new ArgumentException("copies");

            Dictionary<int, TemplatePrintModelStruct> resultModels = new Dictionary<int, TemplatePrintModelStruct>();
            int printModelIndex = 0;
            int noOfPrintModel = 0;
            foreach (var model in printModels)
            {
                noOfPrintModel++;
                TemplatePrintModelStruct pms = new TemplatePrintModelStruct() { model = model };
                // A null quantity counts as 1, and the quantity is read again on every pass of the
                // loop. A quantity of 0 or less adds no slot.
                for (int i = 1; i <= (dataProvider.GetPrintQuantity(model) ?? 1); i++)
                {
                    //保存计算后的每一个打印内容模型
                    resultModels.Add(printModelIndex, pms);
                    printModelIndex++;
                };
            }
            // For example, models A (quantity 2) and B (null) give slots 0:A, 1:A and 2:B, so this
            // reports 2 models and 3 slots.
            dataProvider.SetPrintTotalQuantity(noOfPrintModel, printModelIndex);

            //一张标签打印内容计算，根据不同的打印内容类型计算
            //注意，这里分割完成后任务数可能会超过一个，因为边距类型Margin_With_GraphicsUnit分割时会分ColNum*RowNum次穿插打印。

            List<KeyValuePair<IPrintAdapter, PrintTask>> result = new List<KeyValuePair<IPrintAdapter, PrintTask>>();
            IEnumerable<IPrintAdapter> printers = GetPrintAdapters();
            if (printers.Any())
            {
                // This is the number of labels per sheet. With no MarginWithGraphicsUnit it is 1,
                // so each slot becomes its own task. With 2 columns and 1 row, the slots above
                // split into the chunks [A, A] and [B].
                int prperLabelNoOfCopy = (dataProvider.MarginWithGraphicsUnit?.columnNum ?? 1) * (dataProvider.MarginWithGraphicsUnit?.rowNum ?? 1);
                for (int j = 0; j < resultModels.Count; j += prperLabelNoOfCopy)
                {
                    List<TemplatePrintModelStruct> tasks = new List<TemplatePrintModelStruct>();
                    for (int k = 0; k < prperLabelNoOfCopy; k++)
                    {
                        // The last chunk can be shorter than a full sheet, so missing indexes are
                        // skipped.
                        if (resultModels.ContainsKey(j + k))
                            tasks.Add(resultModels[j + k]);
                    }
                    //进行打印内容转换，按照设备类型生成
                    ITemplateProcessor templateProcessor = GetTemplateProcessor(printers);
                    PrintTask printTask = CreateTask();
                    //打印内容
                    printTask.PrintDataSource = tasks;

                    foreach (IPrintAdapter printer in printers)
                    {
                        PrintTask newTask = CopyTask(printTask);
                        //转换打印模型到实际的打印格式
                        newTask.PrintDocuments = templateProcessor.GetPeltalinPrintDocuments(printer, tasks, dataProvider);
                        result.Add(new KeyValuePair<IPrintAdapter, PrintTask>(printer, newTask));
                    }
                }
            }
            return result;
        }
    }
}
