/*
 * Routes print jobs to per-device executors. Each AddPrintTask overload turns its input into
 * task/adapter pairs through a task creator. For every pair it finds or creates the PrintExecutor
 * keyed by the adapter's PrintExecutorId, hands it the adapter and callbacks, stamps the task,
 * queues it and then calls Restart. The executor table is static, so all PrintService instances
 * share one executor per PrintExecutorId, and the dictionary itself is the lock.
 * AddPrintTaskForQueue instead binds every task to the executor of the creator's first adapter and
 * blocks until queuing finishes. The remaining members build printers from settings to open the
 * cash box, or pass KDS and other work to TaskManager.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTaskCreators;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintService : IPrintService
    {
        /// <summary>
        /// Shared by every instance. An entry is added once per PrintExecutorId and is never
        /// removed in this class.
        /// </summary>
        private static readonly Dictionary<string, PrintExecutor> executors
            = new Dictionary<string, PrintExecutor>();
        private static readonly object syncState = new object();

        public PrintExecutor Find(PrintTask printTask, IPrintAdapter printAdapter)
        {
            lock (executors)
            {
                PrintExecutor result;
                // Returns null when no executor exists yet for this adapter's PrintExecutorId.
                // printAdapter must not be null, because its id is read directly.
                string sentKey = printAdapter.PrintExecutorId;
                executors.TryGetValue(sentKey, out result);

                return result;
            }
        }

        /// <summary>
        /// 添加打印任务
        /// </summary>
        /// <param name="printTaskCreator">打印任务生成器</param>
        /// <param name="callback"></param>
        /// <param name="succCallback">成功回调</param>
        /// <returns>返回添加成功的任务数量</returns>
        public int AddPrintTask(PrintTaskCreator printTaskCreator, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            // In each pair the Key is the adapter and the Value is the task, so the arguments are
            // passed in swapped (task, adapter) order.
            var taskAdapterPairs = printTaskCreator.GetTasks(1);

            foreach (var pair in taskAdapterPairs)
            {
                AddPrintTask(pair.Value, pair.Key, callback: callback, succCallback: succCallback);
            }

            // The result counts the pairs produced, not the summed per-task results, although each
            // of those is 1 anyway.
            return taskAdapterPairs.Count;
        }

        /// <summary>
        /// 添加打印任务，指定任务打印次数
        /// </summary>
        /// <param name="printTaskCreator"></param>
        /// <param name="printCount"></param>
        /// <param name="callback"></param>
        /// <returns>返回添加成功的任务数量</returns>
        public int AddPrintTask(PrintTaskCreator printTaskCreator, int printCount, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            var taskAdapterPairs = printTaskCreator.GetTasks(printCount);

            foreach (var pair in taskAdapterPairs)
            {
                AddPrintTask(pair.Value, pair.Key, callback: callback, succCallback: succCallback);
            }

            return taskAdapterPairs.Count;
        }

        public int AddPrintTask(PrintTask printTask, IEnumerable<IPrintAdapter> printers
            , Action<string, PrintTask, IPrintAdapter> callback
            , Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            // The creator produces the pairs for this task and printer set, which are then queued
            // like any other creator's with a print count of 1.
            var multiplePrintAdapterTaskCreator = new MultiplePrintAdapterTaskCreator(printTask, printers);
            return AddPrintTask(multiplePrintAdapterTaskCreator, 1, callback, succCallback);
        }

        private PrintExecutor GetPrintExecutorIfNotExitCreate(IPrintAdapter printAdapter)
        {
            lock (executors)
            {
                PrintExecutor printExecutor = null;
                // A null adapter skips creation, and the method then returns null. An existing
                // entry is returned as it is, whatever executor type it was created with.
                if ((printAdapter != null)
                    && (!executors.TryGetValue(printAdapter.PrintExecutorId, out printExecutor)))
                {
                    // The executor type follows the runtime type of the first adapter seen for an
                    // id. The checks run in this order, so a type that matches several gets the
                    // first match, and any other type gets the base PrintExecutor.
                    if (printAdapter is GDIPrinter)
                    {
                        printExecutor = new DriverPrintExecutor();
                    }
                    else if (printAdapter is RfidPrinter)
                    {
                        printExecutor = new PrintExecutorForRFID();
                    }
                    else if (printAdapter is AutoSerialParallelPrinter)
                    {
                        printExecutor = new PrintExecutorForSerialParallel();
                    }
                    else
                    {
                        printExecutor = new PrintExecutor();
                    }

                    executors.Add(printAdapter.PrintExecutorId, printExecutor);
                }
                return printExecutor;
            }
        }

        public int AddPrintTask(PrintExecutor printExecutor, PrintTask printTask, IPrintAdapter printAdapter, Action<string, PrintTask, IPrintAdapter> callback, Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            // Locking the executor instance serialises adapter registration, callback setup and
            // queuing for that executor. printExecutor must not be null, since locking null throws
            // ArgumentNullException.
            lock (printExecutor)
            {
                printExecutor.AddPrintAdapter(printAdapter);

                // For ticket jobs the executor's current adapter takes the AutoOpenCashBox value
                // of the adapter passed now, so the most recent ticket call sets it.
                if (printTask.PrintAction == PrintAction.Ticket
                    && printExecutor.PrintAdapter != null
                    && printExecutor.PrintAdapter.Settings != null
                    && printAdapter != null
                    && printAdapter.Settings != null)
                {
                    printExecutor.PrintAdapter.Settings.AutoOpenCashBox = printAdapter.Settings.AutoOpenCashBox;
                }

                // Callbacks are set only while they are empty. The first non-null failure and
                // success callbacks given to an executor stay, and later ones are ignored.
                if (printExecutor.PrintFailedCallBack == null)
                {
                    printExecutor.PrintFailedCallBack = callback;
                }
                if (printExecutor.PrintSuccessCallBack == null)
                {
                    printExecutor.PrintSuccessCallBack = succCallback;
                }
                // The id comes from the adapter passed here, which in AddPrintTaskForQueue can
                // differ from the adapter that chose the executor.
                printTask.PrintAdapterId = printAdapter == null ? null : printAdapter.PrintExecutorId;
                //记录加入打印队列的时间
                printTask.AddQueueTime = DateTime.Now;
                printExecutor.AddPrintTask(printTask);
                // Restart runs after every enqueue so an idle executor picks up the new task. In
                // the RFID executor it starts nothing when a loop is already active.
                printExecutor.Restart();
            }
            // Always 1, for the one task queued per call.
            return 1;
        }

        public int AddPrintTask(PrintTask printTask, IPrintAdapter printAdapter, Action<string, PrintTask, IPrintAdapter> callback, Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            PrintExecutor printExecutor = GetPrintExecutorIfNotExitCreate(printAdapter);

            int count = AddPrintTask(printExecutor, printTask, printAdapter, callback: callback, succCallback: succCallback);
            return count;
        }

        public int AddPrintTask(PrintAction printAction, object printModel, ITextTemplatePrintDataProvider dataProvider, Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            var taskCreator = new TextTemplateTaskCreator(printAction, printModel, dataProvider);

            return AddPrintTask(taskCreator, callback: callback, succCallback: succCallback);
        }

        public int AddPrintTask(PrintAction printAction, object printModel, int printCount, ITextTemplatePrintDataProvider dataProvider)
        {
            var taskCreator = new TextTemplateTaskCreator(printAction, printModel, dataProvider);
            return AddPrintTask(taskCreator, printCount);
        }

        public int AddPrintTask(PrintAction printAction, IEnumerable<object> printModels, ITextTemplatePrintDataProvider dataProvider)
        {
            var taskCreator = new MultipleColumnTextTemplateTaskCreator(printAction, printModels, dataProvider);

            return AddPrintTask(taskCreator);
        }

        /// <summary>
        /// 将任务添加到打印服务并立即返回任务执行器，确保已添加完任务
        /// </summary>
        public PrintExecutor AddPrintTaskForQueue(PrintAction printAction, IEnumerable<object> printModels, ITextTemplatePrintDataProvider dataProvider)
        {
            var taskCreator = new MultipleColumnTextTemplateTaskCreator(printAction, printModels, dataProvider);

            var printAdapters = taskCreator.GetPrintAdapters();
            // Only the first adapter chooses the executor. Every task from the creator is then
            // queued on it, even if the task's own adapter differs.
            var printExecutor = GetPrintExecutorIfNotExitCreate(printAdapters.FirstOrDefault());
            if (printExecutor == null)
            {
                return null; //没有可以执行该脚本的打印执行器
            }

            // Queuing runs on a separate task and Wait blocks until it ends. No failure callback
            // is attached, because null is passed.
            var lazyTask = Task.Factory.StartNew(
                () =>
                {
                    foreach (var item in taskCreator.GetTasks(1))
                    {
                        var printTask = item.Value;
                        var printAdapter = item.Key;

                        AddPrintTask(printExecutor, printTask, printAdapter, null);
                    }
                }
                , TaskCreationOptions.PreferFairness);

            try
            {
                lazyTask.Wait();
            }
            catch (Exception e)
            {
                // Wait wraps failures in an AggregateException, so the inner exception's message
                // is logged when there is one. The executor is still returned, possibly with only
                // some of the tasks queued.
                string excetpionMsg = (e.InnerException ?? e).Message;
                LoggerFactory.GetLogger().ErrorAsync(excetpionMsg);
            }

            return printExecutor;
        }

        public int AddPrintTask(PrintAction printAction, object printModel, IXpsPrintDataProvider dataProvider)
        {
            var taskCreator = new FlowDocumentTemplateTaskCreator(printAction, printModel, dataProvider);

            return AddPrintTask(taskCreator);
        }

        public List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false)
        {
            var adapters = new List<IPrintAdapter>();
            // Printers are built fresh from the current IPrintSettingsConfiguration on each call.
            // With isCashBox set, only ICashBox printers are kept, and every kept printer must
            // also pass Premise for the action.
            var config = ObjectsContainer.GetObject<IPrintSettingsConfiguration>(false);
            var printers = PrintAdapter.PrintAdapterFactory.CreatePrintersWithSettings(printAction, config);
            foreach (var printer in printers)
            {
                if (isCashBox && !(printer is ICashBox))
                {
                    continue;
                }

                if (printer.Premise(printAction))
                {
                    adapters.Add(printer);
                }
            }

            return adapters;
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        public void OpenCashBox()
        {
            //找到配置是小票类型的打印机就打开，其实只会有一个的
            var adapters = this.PrecheckPrinterAdapter(PrintAction.Ticket, isCashBox: true);
            // Each adapter here implements ICashBox, because PrecheckPrinterAdapter filtered with
            // isCashBox set, so the cast cannot fail.
            foreach (var item in adapters)
            {
                ((ICashBox)item).OpenCashBox();
            }
        }

        public IEnumerable<IPrintAdapter> CreatePrintersWithSettings(PrintAction action, IPrintSettingsConfiguration config)
        {
            return PrintAdapter.PrintAdapterFactory.CreatePrintersWithSettings(action, config);
        }

        /// <summary>
        /// 任意任务，队列处理
        /// </summary>
        /// <param name="task"></param>
        public void AddTask(BaseTask task)
        {
            // TaskManager.Instance queues the task; the print executors are not involved.
            TaskManager.Instance.AddTask(task);
        }

        /// <summary>
        /// 添加KDS任务
        /// </summary>
        /// <param name="task"></param>
        public void AddKdsTask(KdsTask task, int servicePort= 9100)
        {
            // History is checked or initialised before the task is wrapped in a KdsSendTask. That
            // task carries the target port, which is 9100 unless one is given.
            task.CheckInitHistory();
            var kdsTask = new KdsSendTask(task);
            kdsTask.ServicePort = servicePort;

            this.AddTask(kdsTask);
        }
    }
}
