/*
 * Turns print requests into PrintTask objects and routes them to executors, one per adapter id.
 * Adapters come from the configured settings: PrecheckPrinterAdapter keeps those whose Premise
 * accepts the action, and the data provider then filters them. Each task's document is produced
 * through ThreadManager.OnUiThread, and AddPrintTask queues the task on the executor for each
 * adapter id, creating the executor on first use and restarting it every time. Executors sit in a
 * static dictionary locked on itself, so every instance of this service shares them. Multi-model
 * text printing expands models by print quantity and splits them into tasks of columnNum entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using System.Windows.Threading;
using System.Collections;
using System.IO.Ports;
using System.Windows.Forms;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System.Resources;
using System.Windows.Xps.Packaging;
using System.Xml.Serialization;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.Infrastructure;
using System.Windows;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintService : IPrintService
    {
        /// <summary>
        /// Keyed by the adapter id for a print action; once created, an executor stays in the map
        /// and is reused for later tasks with that id.
        /// </summary>
        private static readonly Dictionary<string, PrintExecutor> executors =
                                   new Dictionary<string, PrintExecutor>();
        private static readonly object syncState = new object();
        /// <summary>
        /// Returns the executor that handles this task on the given adapter, or null when nothing
        /// has been queued for that adapter id yet.
        /// </summary>
        public PrintExecutor Find(PrintTask printTask, IPrintAdapter printAdapter)
        {
            lock (executors)
            {
                PrintExecutor printExecutor;
                string printAdapterId = printAdapter.GetPrintAdapterId(printTask.PrintAction);
                executors.TryGetValue(printAdapterId, out printExecutor);
                return printExecutor;
            }
        }
        /// <summary>
        /// The same PrintTask instance is queued on each adapter's executor, and its PrintAdapterId
        /// and AddQueueTime are rewritten on each pass. With no adapters nothing is queued.
        /// </summary>
        public void AddPrintTask(PrintTask printTask, IEnumerable<IPrintAdapter> printers, Action<string, PrintTask, IPrintAdapter> callback)
        {
            lock (executors)
            {
                PrintExecutor printExecutor;
                foreach (IPrintAdapter printer in printers)
                {
                    string printAdapterId = printer.GetPrintAdapterId(printTask.PrintAction);
                    if(!executors.TryGetValue(printAdapterId, out printExecutor))
                    {
                        // GDIPrinter adapters get the multi-threaded DriverPrintExecutor; every
                        // other adapter type uses the base PrintExecutor.
                        if (printer is GDIPrinter)
                        {
                            printExecutor = new DriverPrintExecutor();
                        }
                        else
                        {
                            printExecutor = new PrintExecutor();
                        }
                        printExecutor.PrintAdapter = printer;
                        executors.Add(printAdapterId, printExecutor);
                    } 
                    // A callback is assigned only while the executor has none, so the first
                    // non-null callback given for an adapter id stays for all later tasks.
                    if(printExecutor.PrintFailedCallBack == null) printExecutor.PrintFailedCallBack = callback;
                    printTask.PrintAdapterId = printAdapterId;
                    printTask.AddQueueTime= DateTime.Now;
                    printExecutor.AddPrintTask(printTask);
                    // Restart runs after every enqueue so that an idle executor picks up the new
                    // task.
                    printExecutor.Restart();
                }
            }
        }
        /// <summary>
        /// The data-provider overloads below pass the provider itself as printerFilter.
        /// </summary>
        public IEnumerable<IPrintAdapter> GetPrintAdapters(PrintAction printAction, object printModel, IPrinterFilter printerFilter)
        {
            var printers = PrecheckPrinterAdapter(printAction);
            printers = printerFilter.Filter(printers, printAction, printModel);
            return printers;
        }
        /// <summary>
        /// 通过 打印数据 文本模板 打印服务创建打印任务
        /// </summary>
        /// <param name="printAction"></param>
        /// <param name="printModel"></param>
        /// <param name="dataProvider"></param>
        /// <returns></returns>
        private PrintTask CreatePrintTask(PrintAction printAction, object printModel, ITextTemplatePrintDataProvider dataProvider)
        {
            var templateInfo = dataProvider.GetTemplateInfo();
            //根据模板类型创建对应的 processor
            ITemplateProcessor processor = new TemplateProcessor();
            // A null template info falls to the default branch; only CellJsonTemplate selects the
            // JSON processor.
            switch (templateInfo?.LabelPrintingTemplateType)
            {
                case TemplateProcessorType.CellJsonTemplate:
                    processor = new TemplateJsonProcessor();
                    break;
                case TemplateProcessorType.LineTextTemplate:
                default:
                    processor = new TemplateProcessor();
                    break;
            }
            // Id is a new GUID in "N" format: 32 hex digits with no hyphens.
            var printTask = new PrintTask
            {
                Id = Guid.NewGuid().ToString("N"),
                PrintAction = printAction,
                AddQueueTime = DateTime.Now,
                RetryTimes = 0,
                PrintDataSource = printModel
            };
            /*
             dataProvider.GetDocument(var doc)
             将doc）使用 Windows.Documents.Serialization.SerializerWriter writer;
             writer.Write(doc) 会触发异常
             为避免上述的情况，必须获取doc在STA线程产生，即通过执行Windows.Threading.Dispatcher对应的线程，Windows.Threading.Dispatcher：WPFUI线程
             */
            ThreadManager.OnUiThread(() => printTask.PrintDocument = processor.GetPeltalinPrintDocument(printModel, dataProvider), false, DispatcherPriority.Background);
            return printTask;
        }
        /// <summary>
        /// 通过 打印数据 文本模板 打印服务创建打印任务
        /// </summary>
        /// <param name="printAction"></param>
        /// <param name="printModels"></param>
        /// <param name="dataProvider"></param>
        /// <returns></returns>
        private PrintTask CreatePrintTask(PrintAction printAction, IEnumerable<TemplatePrintModelStruct> printModels, ITextTemplatePrintDataProvider dataProvider)
        {
            var templateInfo = dataProvider.GetTemplateInfo();
            //根据模板类型创建对应的 processor
            ITemplateProcessor processor = new TemplateProcessor();
            switch (templateInfo?.LabelPrintingTemplateType)
            {
                case TemplateProcessorType.CellJsonTemplate:
                    processor = new TemplateJsonProcessor();
                    break;
                case TemplateProcessorType.LineTextTemplate:
                default:
                    processor = new TemplateProcessor();
                    break;
            }
            var printTask = new PrintTask
            {
                Id = Guid.NewGuid().ToString("N"),
                PrintAction = printAction,
                AddQueueTime = DateTime.Now,
                RetryTimes = 0,
                PrintDataSource = printModels
            };
            // The documents for the whole group are built through the UI thread, for the reason
            // given in the single-model overload.
            ThreadManager.OnUiThread(() => printTask.PrintDocuments = processor.GetPeltalinPrintDocuments(printModels, dataProvider), false, DispatcherPriority.Background);
            return printTask;
        }
        public PrintTask CreatePrintTask(PrintAction printAction, object printModel, IXpsPrintDataProvider dataProvider)
        {
            PeltalinPrintDocument doc = PeltalinPrintDocument.Create(dataProvider, printModel);
            var printTask = new PrintTask
            {
                Id = Guid.NewGuid().ToString("N"),
                PrintAction = printAction,
                PrintDocument = doc,
                AddQueueTime = DateTime.Now,
                RetryTimes = 0,
                PrintDataSource = printModel
            };
            // The wrapper is created on the calling thread; only the provider's FlowDocument is
            // produced through the UI thread.
            ThreadManager.OnUiThread(()=> doc.FlowDocument = dataProvider.GetDocument(printModel), false, DispatcherPriority.Background);
            return printTask;
        }
        /// <summary>
        /// Single-model path: build the task, choose adapters with the provider acting as filter,
        /// then queue the task on each adapter.
        /// </summary>
        public void AddPrintTask(PrintAction printAction, object printModel, ITextTemplatePrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null)
        {
            PrintTask printTask = CreatePrintTask(printAction, printModel, dataProvider);
            IEnumerable<IPrintAdapter> prints = GetPrintAdapters(printAction, printModel, dataProvider);
            AddPrintTask(printTask, prints, callback);
        }


        /// <summary>
        /// Each model is repeated GetPrintQuantity times (null counts as 1) under consecutive keys.
        /// Example: model A with quantity 2 and model B with null give keys 0 and 1 for A and key 2
        /// for B, so orderNum is 2 and index is 3.
        /// </summary>
        public void AddPrintTask(PrintAction printAction, IEnumerable<object> printModels, ITextTemplatePrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null)
        {
            Dictionary<int, TemplatePrintModelStruct> prints = new Dictionary<int, TemplatePrintModelStruct>();
            var index = 0;
            var orderNum = 0;
            foreach (var m in printModels)
            {
                orderNum++;
                var pStruct = new TemplatePrintModelStruct { model = m };
                for (int i = 1; i <= (dataProvider.GetPrintQuantity(m) ?? 1); i++)
                {
                    prints.Add(index, pStruct);
                    index++;
                }
            }
            // Reports the model count and total copy count to the provider before adapters are
            // chosen.
            dataProvider.SetPrintTotalQuantity(orderNum,index);
            // The filter receives the dictionary's first entry, a key/value pair, as the print
            // model; with no models this is the default pair.
            var p = prints.FirstOrDefault();
            IEnumerable<IPrintAdapter> collections = GetPrintAdapters(printAction, p, dataProvider);
            dataProvider.SetPrintTotalQuantity(orderNum, index);
            // Entries are grouped columnNum at a time, defaulting to 1. Example: 3 entries with
            // num 2 give tasks [0,1] and [2]; ContainsKey skips the absent key 3 in the last
            // group.
            int num = dataProvider.MarginWithGraphicsUnit?.columnNum ?? 1;
            for (int i = 0; i < prints.Count; i += num)
            {
                var pArr = new List<TemplatePrintModelStruct>();
                for (int k = 0; k < num; k++)
                {
                    if (prints.ContainsKey(i + k)) pArr.Add(prints[i + k]);
                }
                // Each group becomes its own task, and all are queued on the adapter list chosen
                // once above.
                var printTask = CreatePrintTask(printAction, pArr, dataProvider);
                AddPrintTask(printTask, collections, callback);
            }
        }
        public void AddPrintTask(PrintAction printAction, object printModel, IXpsPrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null)
        {
            PrintTask printTask = CreatePrintTask(printAction, printModel, dataProvider);
            IEnumerable<IPrintAdapter> prints = GetPrintAdapters(printAction, printModel, dataProvider);
            AddPrintTask(printTask, prints, callback);
        }

        /// <summary>
        /// Creates adapters from the registered settings and keeps those whose Premise accepts the
        /// action; with isCashBox set, adapters that are not ICashBox are skipped first.
        /// </summary>
        public List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false)
        {
            var printers = new List<IPrintAdapter>();
            var printConfig = ObjectsContainer.GetObject<IPrintSettingsConfiguration>(false);
            var printAdapters = PrintAdapterFactory.CreatePrintersWithSettings(printAction, printConfig);
            foreach (var printAdapter in printAdapters)
            {
                if (isCashBox && !(printAdapter is ICashBox)) continue;
                if (!printAdapter.Premise(printAction)) continue;

                printers.Add(printAdapter);
            }
            return printers;
        }

        public void OpenCashBox()
        {
            // The isCashBox filter guarantees that the ICashBox cast in the loop holds for every
            // element.
            List<IPrintAdapter> cashboxes = PrecheckPrinterAdapter(PrintAction.Ticket, true);
            foreach (ICashBox cashbox in cashboxes)
            {
                cashbox.OpenCashBox();
            }
        }

        /// <summary>
        /// Unlike PrecheckPrinterAdapter, this returns the factory output without Premise
        /// filtering.
        /// </summary>
        public IEnumerable<IPrintAdapter> CreatePrintersWithSettings(PrintAction action, IPrintSettingsConfiguration config)
        {
            return PrintAdapterFactory.CreatePrintersWithSettings(action, config);
        }
    }
}
