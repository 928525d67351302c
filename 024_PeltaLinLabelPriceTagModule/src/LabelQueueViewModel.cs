/*
 * Tracks a label print queue for a window. The constructor turns the job list into item view
 * models, subscribes to printer success, error and status events on the shared event aggregator,
 * and starts a background thread. Success events add labels to a locked counter and signal that
 * thread, which drains the counter, spreads it over unfinished items in queue order and refreshes
 * the printed and waiting totals on the UI dispatcher. Error events pause or close the queue
 * depending on the options' error policy, the adapter type and keywords in the message, and a
 * repeated pause prompt is not shown again within a short window. RFID success counts are summed
 * and reported once as a trace event when the queue finishes or closes, and CloseQueue and Dispose
 * stop the thread, unsubscribe, cancel the executor and raise each close callback at most once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.UIKit;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// 公共标签打印队列vm
    /// </summary>
    public class LabelQueueViewModel : Bindable, IDisposable
    {
        #region 字段
        /// <summary>
        /// Number of queue items left after filtering in InitQueue; sent with the RFID trace
        /// report.
        /// </summary>
        private int rfidProductTaskCount;
        /// <summary>
        /// Sum of PrintNumber across queue items, also sent with the report; e.g. items of 2 and 3
        /// labels give 5.
        /// </summary>
        private int rfidPrintTotalCount;
        /// <summary>
        /// Labels reported printed by the RFID adapter, accumulated until the one-time report.
        /// </summary>
        private int rfidPrintSuccessLabelCount;
        /// <summary>
        /// Set once the RFID report is sent; after that, further success counts are ignored so the
        /// report is not repeated.
        /// </summary>
        private bool rfidPrintSuccessLabelReported;
        /// <summary>
        /// Guards the RFID count and reported flag, which are touched from printer event callbacks,
        /// the refresh thread and CloseQueue.
        /// </summary>
        private readonly object lockRfidPrintReport = new object();

        private readonly PrintQueueOptions options;
        /// <summary>
        /// Delegates are kept in fields so the same instances passed to Subscribe can be passed to
        /// Unsubscribe in Dispose.
        /// </summary>
        private readonly Action<PrintSuccessEventArgs> printSuccessHandler;
        private readonly Action<PrintErrorEventArgs> printErrorHandler;
        private readonly Action<PrintStatusEventArgs> printStatusHandler;
        /// <summary>
        /// 等待打印线程
        /// </summary>
        private Thread threadRefresh;
        /// <summary>
        /// 打印机打印过的数量
        /// </summary>
        private int printerPrintedCount;
        /// <summary>
        /// 线程锁同步打印数量
        /// </summary>
        private readonly object lockPrinterPrintObj = new object();
        /// <summary>
        /// 等待打印
        /// </summary>
        private readonly AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// 等待打印
        /// </summary>
        private bool waitPrint = true;

        /// <summary>
        /// 线程锁对象
        /// </summary>
        private readonly object lockSetState = new object();

        /// <summary>
        /// 是否已释放资源
        /// </summary>
        private bool disposed;

        /// <summary>
        /// 关闭回调是否已触发
        /// </summary>
        private bool closeActionRaised;
        /// <summary>
        /// Guards CloseRequested so the hosting window is asked to close at most once, even if
        /// CloseQueue runs again.
        /// </summary>
        private bool closeRequestedRaised;
        #endregion

        #region 事件
        /// <summary>
        /// Raised by CloseQueue(true) so the hosting view can close its window.
        /// </summary>
        public event Action CloseRequested;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public LabelQueueViewModel(PrintQueueOptions options)
        {
            // A null options argument falls back to defaults, so later reads of options need no
            // null checks.
            this.options = options ?? new PrintQueueOptions();

            printSuccessHandler = PrintSuccessCallBack();
            printErrorHandler = PrintFailedCallBack();
            printStatusHandler = PrintStatusCallBack();

            // The collection must exist before InitQueue fills it and before the refresh thread or
            // the event callbacks read it.
            PrintQueue = new ObservableCollection<PrintQueueItemViewModel>();

            ReturnTitle = this.options.Title;

            // The queue is filled before subscribing and starting the thread; a success event
            // arriving in between only raises the counter, which the thread drains on its first
            // pass.
            InitQueue(this.options.Jobs);
            SubscribePrintEvents();
            ThreadStartInit();
        }

        #region 属性
        /// <summary>
        /// 返回标题
        /// </summary>
        public string ReturnTitle { get; set; }

        /// <summary>
        /// 已经打印数量
        /// </summary>
        public string PrintedCount { get; set; }

        /// <summary>
        /// 待打印数量
        /// </summary>
        public string WaitPrintCount { get; set; }

        /// <summary>
        /// 打印执行器
        /// </summary>
        internal PrintExecutor PrintExecutor { get; set; }

        /// <summary>
        /// 打印的张数
        /// </summary>
        internal int PrintQueueNumber { get; set; }

        /// <summary>
        /// 打印队列
        /// </summary>
        public ObservableCollection<PrintQueueItemViewModel> PrintQueue { get; private set; }
        #endregion

        #region 命令
        /// <summary>
        /// 关闭
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                // Each read builds a new command; the error callback also executes it directly to
                // close the queue.
                return new ActionCommand(obj =>
                {
                    // Passing true also raises CloseRequested, so the hosting window is closed.
                    this.CloseQueue(true);
                });
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public IViewCommand PauseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The view model flag and the executor flag are both set, so ApplyPrintedCount
                    // and the executor agree that printing is paused.
                    IsPausePrint = true;
                    if (PrintExecutor != null)
                    {
                        PrintExecutor.IsPausePrint = true;
                    }
                    // Wait and Printing items become Pause while Printed items keep their state;
                    // the lock keeps this from interleaving with ApplyPrintedCount on the refresh
                    // thread.
                    lock (lockSetState)
                    {
                        foreach (PrintQueueItemViewModel vm in PrintQueue.Where(o => o.PrintState == PrintQueueState.Wait ||
                                                                                    o.PrintState == PrintQueueState.Printing))
                        {
                            vm.PrintState = PrintQueueState.Pause;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 继续
        /// </summary>
        public IViewCommand ContinueCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    try
                    {
                        string reason;
                        // The executor may refuse to resume; the queue then stays paused, and the
                        // reason is shown only if one is given.
                        if (PrintExecutor != null && !PrintExecutor.CanContinue(out reason))
                        {
                            if (!string.IsNullOrEmpty(reason))
                            {
                                LabelPricePrintHelper.AppMessageBox_Show(reason);
                            }
                            IsPausePrint = true;
                            return;
                        }
                        IsPausePrint = false;
                        if (PrintExecutor != null)
                        {
                            // The executor is restarted before the item states are reset.
                            PrintExecutor.Restart();
                        }
                        lock (lockSetState)
                        {
                            // Paused items go back to Wait, then the first waiting item in queue
                            // order is marked Printing, so there is again one current item.
                            foreach (PrintQueueItemViewModel vm in PrintQueue.Where(o => o.PrintState == PrintQueueState.Pause))
                            {
                                vm.PrintState = PrintQueueState.Wait;
                            }

                            PrintQueueItemViewModel current = PrintQueue.FirstOrDefault(o => o.PrintState == PrintQueueState.Wait);
                            if (current != null)
                            {
                                current.PrintState = PrintQueueState.Printing;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while resuming leaves the queue paused and tells the user to
                        // check the printer.
                        LoggerFactory.GetLogger().ErrorAsync("继续打印执行异常", ex);
                        IsPausePrint = true;
                        LabelPricePrintHelper.AppMessageBox_Show("继续打印失败，请检查打印机状态后重试".Localize());
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// 初始化打印队列
        /// </summary>
        /// <param name="jobs"></param>
        private void InitQueue(IEnumerable<PrintQueueJobModel> jobs)
        {
            // Null jobs and jobs with a PrintNumber of zero or less are dropped; e.g. jobs of 2, 0
            // and 3 labels give two items.
            List<PrintQueueJobModel> validJobs = jobs == null
                ? new List<PrintQueueJobModel>()
                : jobs.Where(o => o != null && o.PrintNumber > 0).ToList();
            for (int i = 0; i < validJobs.Count; i++)
            {
                // Only the first item starts as Printing; the rest wait and are promoted by
                // ApplyPrintedCount as counts arrive.
                PrintQueue.Add(new PrintQueueItemViewModel(validJobs[i]) { PrintState = i == 0 ? PrintQueueState.Printing : PrintQueueState.Wait });
            }

            // These totals are taken once here for the RFID report and do not change as items are
            // printed.
            rfidProductTaskCount = PrintQueue.Count;
            rfidPrintTotalCount = PrintQueue.Sum(o => o.PrintNumber);
            RefreshCountText();
            // Setting this through the property raises the IsPausePrint change, so bound controls
            // start in the running state.
            IsPausePrint = false;
        }

        /// <summary>
        /// 是否暂停打印
        /// </summary>
        public bool IsPausePrint
        {
            get
            {
                return isPausePrint;
            }
            set
            {
                isPausePrint = value;
                // Also read by ApplyPrintedCount to decide whether a partly printed item shows
                // Pause or Printing.
                this.RaiseNotifyPropertyChanged("IsPausePrint");
            }
        }
        private bool isPausePrint;

        private void SubscribePrintEvents()
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            // All three subscriptions go through the shared aggregator and are removed in
            // UnsubscribePrintEvents, which Dispose calls.
            eventAggregator.GetEvent<PubSubEvent<PrintSuccessEventArgs>>().Subscribe(printSuccessHandler);
            eventAggregator.GetEvent<PubSubEvent<PrintErrorEventArgs>>().Subscribe(printErrorHandler);
            eventAggregator.GetEvent<PubSubEvent<PrintStatusEventArgs>>().Subscribe(printStatusHandler);
        }

        private void UnsubscribePrintEvents()
        {
            var eventAggregator = EventAggregatorFactory.GetInstance();
            eventAggregator.GetEvent<PubSubEvent<PrintSuccessEventArgs>>().Unsubscribe(printSuccessHandler);
            eventAggregator.GetEvent<PubSubEvent<PrintErrorEventArgs>>().Unsubscribe(printErrorHandler);
            eventAggregator.GetEvent<PubSubEvent<PrintStatusEventArgs>>().Unsubscribe(printStatusHandler);
        }

        /// <summary>
        /// 打印成功回调
        /// </summary>
        /// <returns></returns>
        private Action<PrintSuccessEventArgs> PrintSuccessCallBack()
        {
            return (args) =>
            {
                var printAdapter = args == null ? null : args.PrintAdapter;
                // Only Buffalo and RFID SDK adapters advance this queue; an event with no adapter,
                // or from any other adapter, is ignored.
                if (printAdapter == null ||
                    (printAdapter.PrintAdapterType != PrintAdapterType.Buffalo &&
                     printAdapter.PrintAdapterType != PrintAdapterType.RfidPrinterSdk))
                {
                    return;
                }

                if (args.PrintAdapter.PrintAdapterType == PrintAdapterType.RfidPrinterSdk)
                {
                    // RFID successes are also counted per label for the one-time trace report.
                    AddRfidPrintSuccessLabelCount(args.PrintTask);
                }

                lock (lockPrinterPrintObj)
                {
                    // Each success event counts PrintQueueNumber labels, but at least one; e.g.
                    // PrintQueueNumber 4 adds 4, and 0 adds 1. The Set then wakes the refresh
                    // thread so it applies the count.
                    printerPrintedCount += Math.Max(1, PrintQueueNumber);
                    autoResetEvent.Set();
                }
            };
        }

        /// <summary>
        /// Adds the labels of one RFID task to the report count unless the report has already been
        /// sent; any error is logged and never reaches the event publisher.
        /// </summary>
        private void AddRfidPrintSuccessLabelCount(PrintTask printTask)
        {
            try
            {
                int labelCount = GetRfidPrintLabelCount(printTask);
                if (labelCount <= 0)
                {
                    return;
                }

                lock (lockRfidPrintReport)
                {
                    if (rfidPrintSuccessLabelReported)
                    {
                        return;
                    }
                    rfidPrintSuccessLabelCount += labelCount;
                }
            }
                
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RFID打印成功标签数量埋点计数异常", ex);
            }
        }

        /// <summary>
        /// Sends the RFID trace event at most once. The flag is set and the count copied inside the
        /// lock, so calls from queue completion and from CloseQueue cannot both report. With no
        /// counted labels it returns without setting the flag, which leaves a later call free to
        /// report.
        /// </summary>
        private void FlushRfidPrintSuccessLabelCount()
        {
            try
            {
                int usedLabelCount;
                lock (lockRfidPrintReport)
                {
                    if (rfidPrintSuccessLabelReported || rfidPrintSuccessLabelCount <= 0)
                    {
                        return;
                    }
                    rfidPrintSuccessLabelReported = true;
                    usedLabelCount = rfidPrintSuccessLabelCount;
                }

                // The report carries the labels printed together with the task and label totals
                // taken in InitQueue.
                Dictionary<string, object> traceParam = new Dictionary<string, object>
                {
                    { "usedLabelCount", usedLabelCount },
                    { "printerType", "rfid_sdk" },
                    { "productTaskCount", rfidProductTaskCount },
                    { "printTotalCount", rfidPrintTotalCount },
                    { "channel", PosClientContext.ApplicationEdition }
                };
                TraceLogger.Current.Log(UIdGenerator.CreateNew().ToString(), TraceEvent.POSEvent_PrintLabel_200, traceParam, "RFID打印成功标签数量");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RFID打印成功标签数量埋点上报异常", ex);
            }
        }

        /// <summary>
        /// Counts the labels in a print task: the items of its data source if that is a non-empty
        /// enumerable, otherwise the number of print documents, or 1 when the documents list is
        /// null. For example, a data source of 3 rows gives 3, and an empty one with null documents
        /// gives 1.
        /// </summary>
        private static int GetRfidPrintLabelCount(PrintTask printTask)
        {
            if (printTask == null)
            {
                return 0;
            }

            var printDataSource = printTask.PrintDataSource as System.Collections.IEnumerable;
            if (printDataSource != null)
            {
                int count = 0;
                foreach (var item in printDataSource)
                {
                    count++;
                }
                if (count > 0)
                {
                    return count;
                }
            }

            // When PrintDocuments is null, the task still counts as one label.
            return printTask.PrintDocuments == null ? 1 : printTask.PrintDocuments.Count();
        }

        /// <summary>
        /// 打印事件回调
        /// </summary>
        /// <param name="args"></param>
        private Action<PrintStatusEventArgs> PrintStatusCallBack()
        {
            // Status messages change only the text shown for an item, not its state; blank
            // messages are dropped.
            return (args) =>
            {
                if (args == null || string.IsNullOrWhiteSpace(args.Message))
                {
                    return;
                }

                // Marshalled to the UI dispatcher because it changes bound item text.
                PeltalinApplication.BeginInvoke((Action)(() =>
                {
                    lock (lockSetState)
                    {
                        // Targets the item marked Printing, or else the first item that still has
                        // labels to print.
                        var item = PrintQueue?.FirstOrDefault(o => o.PrintState == PrintQueueState.Printing)
                                   ?? PrintQueue?.FirstOrDefault(o => o.AlPrintNum < o.PrintNumber);
                        if (item == null) return;
                        item.SetPrintStateText(args.Message);
                    }
                }));
            };
        }

        /// <summary>
        /// 打印失败回调
        /// </summary>
        /// <param name="args"></param>
        private Action<PrintErrorEventArgs> PrintFailedCallBack()
        {
            return (args) =>
            {
                // Unlike the success callback, an error with no adapter is still handled; only
                // adapters of other known types are ignored.
                var printAdapter = args == null ? null : args.PrintAdapter;
                if (args == null ||
                    (printAdapter != null &&
                     printAdapter.PrintAdapterType != PrintAdapterType.Buffalo &&
                     printAdapter.PrintAdapterType != PrintAdapterType.RfidPrinterSdk))
                {
                    return;
                }

                // Under this policy, blank messages are ignored. RFID errors pause when they match
                // a pause keyword and close the queue otherwise.
                if (options.ErrorPolicy == PrintQueueErrorPolicy.ForceAbortOnStockLocalHardwareError)
                {
                    if (string.IsNullOrEmpty(args.Message))
                    {
                        return;
                    }

                    if (printAdapter != null && printAdapter.PrintAdapterType == PrintAdapterType.RfidPrinterSdk)
                    {
                        // A keyword match selects pause-and-resume handling, which gets a detailed
                        // message naming the failed label and the labels still left.
                        bool shouldPauseForUserHandling = ShouldPauseOnError(args.Message);
                        string displayMessage = shouldPauseForUserHandling
                            ? BuildPauseErrorMessage(args.Message)
                            : args.Message;
                        // The message box is skipped only for a pause message identical to one
                        // shown within the last three seconds; messages that close the queue are
                        // always shown.
                        if (!shouldPauseForUserHandling || !IsDuplicatePauseError(displayMessage))
                        {
                            LabelPricePrintHelper.AppMessageBox_Show(displayMessage);
                        }

                        // 纸张/碳带异常等场景需人工处理后继续，这里不关闭队列
                        if (!shouldPauseForUserHandling)
                        {
                            CloseCommand.Execute(null);
                            return;
                        }

                        PauseCommand.Execute(null);
                        return;
                    }
                    else
                    {
                        // For a non-RFID adapter or no adapter, the message is always shown. The
                        // queue then closes unless the message contains the localized timeout or
                        // unreadable-label phrase, in which case it pauses.
                        LabelPricePrintHelper.AppMessageBox_Show(args.Message);
                        // 纸张/碳带异常等场景需人工处理后继续，这里不关闭队列
                        if (!args.Message.Contains("超时".Localize()) && !args.Message.Contains("无法读取标签信息".Localize()))
                        {
                            CloseCommand.Execute(null);
                            return;
                        }

                        PauseCommand.Execute(null);
                        return;
                    }
                }
                else
                {
                    // Under any other policy the queue always pauses. A blank message is replaced
                    // by a default prompt, and a repeat within three seconds is not shown again.
                    string promptMessage = string.IsNullOrWhiteSpace(args.Message)
                        ? "打印失败，请处理打印机异常后继续打印。".Localize()
                        : args.Message;
                    if (!IsDuplicatePauseError(promptMessage))
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(promptMessage);
                    }

                    PauseCommand.Execute(null);
                    return;
                }
            };
        }

        /// <summary>
        /// These are substring keywords: a failure message containing any of them pauses the RFID
        /// queue instead of closing it. Matching is case-sensitive and uses these raw strings, not
        /// localized forms.
        /// </summary>
        private static readonly string[] PauseErrorKeywords = new[]
        {
            "超时",
            "无法读取标签信息",
            "打印机未就绪",
            "纸张用尽",
            "纸张探测出错",
            "标签检测出错",
            "碳带用尽",
            "碳带探测出错",
            "碳带检测出错",
            "打印头抬起",
            "打印头未关闭",
            "暂停状态",
            "RFID标签写入失败",
            "RFID写入重试中",
            "读取RFID标签数据失败",
            "RFID标签校准失败",
            "请重新进行RFID校准",
            "请处理后再点击继续打印",
            "已打印出标签",
            "Rfid连接失败",
            "Rfid获取打印机状态失败",
            "Rfid状态检测失败",
            "Rfid状态检测接口不可用",
            "Rfid打印机SDK未初始化",
            "Rfid打印初始化失败"
        };

        /// <summary>
        /// Guards lastPauseErrorSign and lastPauseErrorTime, which IsDuplicatePauseError reads and
        /// writes together.
        /// </summary>
        private readonly object lockPauseError = new object();

        private string lastPauseErrorSign = string.Empty;

        private DateTime lastPauseErrorTime = DateTime.MinValue;

        private static bool ShouldPauseOnError(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            // Any single match is enough, so the order of keywords does not matter here.
            return PauseErrorKeywords.Any(message.Contains);
        }

        /// <summary>
        /// Returns true when the same message, ignoring CR and LF, was recorded within the last 3
        /// seconds; otherwise it records this message and time. For example, the same text at 0 s
        /// and at 2 s: the second is a duplicate. A third at 4 s is shown, because a duplicate does
        /// not refresh the stored time.
        /// </summary>
        private bool IsDuplicatePauseError(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            // Line breaks are removed so the same text wrapped differently still compares equal.
            string normalizedMessage = message
                .Replace("\r", "")
                .Replace("\n", "");
            DateTime now = DateTime.Now;
            lock (lockPauseError)
            {
                if (lastPauseErrorSign == normalizedMessage &&
                    (now - lastPauseErrorTime).TotalSeconds <= 3)
                {
                    return true;
                }

                lastPauseErrorSign = normalizedMessage;
                lastPauseErrorTime = now;
                return false;
            }
        }

        /// <summary>
        /// Builds the paused-error prompt: the failed label's position, the reason, an optional
        /// error code, the resume instructions, and what would need reprinting if the job were
        /// cancelled.
        /// </summary>
        private string BuildPauseErrorMessage(string rawMessage)
        {
            StringBuilder sb = new StringBuilder();
            List<string> unfinishedLabels;
            int failedNo;
            string failedName = string.Empty;
            int failedSameNameIndex = 1;
            string reason = ExtractErrorReason(rawMessage);
            string errorCode = ExtractErrorCode(rawMessage);
            //异常的标签
            lock (lockSetState)
            {
                // The failed label's position across the whole queue is the labels already printed
                // plus one; e.g. items with 3 and 1 labels printed give label 5.
                failedNo = (PrintQueue == null ? 0 : PrintQueue.Sum(o => Math.Max(0, o.AlPrintNum))) + 1;
                // Prefers the Printing item that still has labels left, or else the first
                // unfinished item; its own index is that item's printed count plus one.
                var failedItem = PrintQueue?.FirstOrDefault(o => o.PrintState == PrintQueueState.Printing && o.AlPrintNum < o.PrintNumber)
                    ?? PrintQueue?.FirstOrDefault(o => o.AlPrintNum < o.PrintNumber);
                if (failedItem != null)
                {
                    failedName = failedItem.Name;
                    failedSameNameIndex = Math.Max(1, failedItem.AlPrintNum + 1);
                }

                // For example, an item named A with PrintNumber 5 and AlPrintNum 2 yields "A*3张".
                unfinishedLabels = (PrintQueue ?? new ObservableCollection<PrintQueueItemViewModel>())
                    .Where(o => o.AlPrintNum < o.PrintNumber)
                    .Select(o => string.Format("{0}*{1}张", o.Name, o.PrintNumber - o.AlPrintNum))
                    .ToList();
            }

            // Without an identified item, only the overall position is shown.
            if (!string.IsNullOrWhiteSpace(failedName))
            {
                sb.AppendFormat("第{0}张标签出现异常({1}第{2}张)。", failedNo, failedName, failedSameNameIndex);
            }
            else
            {
                sb.AppendFormat("第{0}张标签出现异常。", failedNo);
            }
            sb.AppendLine();
            sb.AppendFormat("原因:{0}。", reason);
            if (!string.IsNullOrWhiteSpace(errorCode))
            {
                sb.AppendFormat("（错误码:{0}）", errorCode);
            }

            sb.AppendLine();
            sb.Append("打印机异常处理并在打印机上点击“终止”后，点击软件“继续打印”，系统会自动补打当前异常标签。");
            if (unfinishedLabels.Count > 0)
            {
                sb.AppendLine();
                sb.Append("如取消本次打印，需补打:");
                sb.Append(string.Join("；", unfinishedLabels));
                sb.Append("。");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the first keyword from its own list that is found in the message, so list order
        /// decides ties; e.g. a message with both "打印机未就绪" and "超时" returns the former. Failing
        /// that, it returns the message with line breaks turned into spaces, trimmed, and cut to 36
        /// characters plus "...".
        /// </summary>
        private static string ExtractErrorReason(string rawMessage)
        {
            if (string.IsNullOrWhiteSpace(rawMessage))
            {
                return "打印机异常";
            }

            string matchedKeyword = new[]
                {
                    "无法读取标签信息",
                    "RFID标签写入失败",
                    "读取RFID标签数据失败",
                    "RFID标签校准失败",
                    "打印机未就绪",
                    "纸张用尽",
                    "纸张探测出错",
                    "碳带用尽",
                    "碳带探测出错",
                    "打印头抬起",
                    "打印头未关闭",
                    "暂停状态",
                    "超时"
                }
                .FirstOrDefault(rawMessage.Contains);
            if (!string.IsNullOrWhiteSpace(matchedKeyword))
            {
                return matchedKeyword;
            }

            string normalized = rawMessage
                .Replace("\r", " ")
                .Replace("\n", " ")
                .Trim();

            if (normalized.Length > 36)
            {
                normalized = normalized.Substring(0, 36) + "...";
            }

            return normalized;
        }

        /// <summary>
        /// Takes the first number after "code" or "错误码", allowing spaces and ':', '=' or a
        /// full-width colon. For example, "fail code: -12" gives "-12", and "Code=7" gives "7"
        /// because case is ignored; it is empty when nothing matches.
        /// </summary>
        private static string ExtractErrorCode(string rawMessage)
        {
            if (string.IsNullOrWhiteSpace(rawMessage))
            {
                return string.Empty;
            }

            var match = System.Text.RegularExpressions.Regex.Match(rawMessage, @"(?:code|错误码)\s*[:=：]?\s*(-?\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success && match.Groups.Count > 1)
            {
                return match.Groups[1].Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// 刷新已打印和待打印数量
        /// </summary>
        private void RefreshCountText()
        {
            // Counts items, not labels: 5 items with 2 Printed show " 2 " and " 3 ". Pause and
            // Printing items both count as waiting.
            var printedCount = PrintQueue.Count(o => o.PrintState == PrintQueueState.Printed);
            PrintedCount = " " + printedCount + " ";
            WaitPrintCount = " " + (PrintQueue.Count - printedCount) + " ";
            this.RaiseNotifyPropertyChanged("PrintedCount");
            this.RaiseNotifyPropertyChanged("WaitPrintCount");
        }

        /// <summary>
        /// 线程初始化
        /// </summary>
        private void ThreadStartInit()
        {
            // Each pass drains the counter under the lock and resets it to zero, so counts added
            // while ApplyPrintedCount runs are kept for the next pass.
            threadRefresh = new Thread(() =>
            {
                while (waitPrint)
                {
                    try
                    {
                        int currentPrintedCount;
                        lock (lockPrinterPrintObj)
                        {
                            currentPrintedCount = printerPrintedCount;
                            printerPrintedCount = 0;
                        }

                        if (currentPrintedCount > 0)
                        {
                            ApplyPrintedCount(currentPrintedCount);
                        }

                        // Blocks until a success event or Dispose sets the event. A Set that
                        // arrives while the thread is busy stays signalled, so the counter it
                        // guards is drained on the next pass.
                        autoResetEvent.WaitOne();
                    }
                    catch (Exception ex)
                    {
                        // An exception only ends the current pass; the loop goes on while
                        // waitPrint stays true.
                        LoggerFactory.GetLogger().ErrorFormatAsync("公共打印队列刷新失败：{0}", ex.ToString());
                    }
                }
            });
            // A background thread does not keep the process alive.
            threadRefresh.IsBackground = true;
            threadRefresh.Start();
        }
        /// <summary>
        /// 应用打印
        /// </summary>
        /// <param name="currentPrintedCount"></param>
        private void ApplyPrintedCount(int currentPrintedCount)
        {
            // Walks the unfinished items in queue order, filling each up to its PrintNumber and
            // carrying the rest on. For example, items of 3 (1 printed) and 2 (0 printed) with 4
            // new labels: the first ends at 3 and becomes Printed with 2 left over, the second
            // reaches 2 and becomes Printed with 0 left, and the next unfinished item, if any,
            // becomes Printing.
            lock (lockSetState)
            {
                foreach (var queueItem in this.PrintQueue.Where(o => o.PrintState != PrintQueueState.Printed))
                {
                    // Once the count is used up, the next unfinished item becomes current and the
                    // walk ends.
                    if (currentPrintedCount <= 0)
                    {
                        queueItem.PrintState = PrintQueueState.Printing;
                        break;
                    }
                    if (queueItem.AlPrintNum + currentPrintedCount < queueItem.PrintNumber)
                    {
                        // A partly filled item shows Pause while the queue is paused, and Printing
                        // otherwise.
                        queueItem.PrintState = IsPausePrint ? PrintQueueState.Pause : PrintQueueState.Printing;
                        queueItem.AlPrintNum += currentPrintedCount;
                        currentPrintedCount = 0;
                    }
                    else
                    {
                        currentPrintedCount = queueItem.AlPrintNum + currentPrintedCount - queueItem.PrintNumber;
                        queueItem.AlPrintNum = queueItem.PrintNumber;
                        queueItem.PrintState = PrintQueueState.Printed;
                    }
                }
            }

            // When every item is printed, the RFID report is sent; CloseQueue also tries, and the
            // once-only flag keeps it to a single report.
            if (PrintQueue != null && PrintQueue.Count > 0 && PrintQueue.All(o => o.PrintState == PrintQueueState.Printed))
            {
                FlushRfidPrintSuccessLabelCount();
            }

            // The count text is refreshed through the dispatcher at Background priority, because
            // this method runs on the refresh thread.
            PeltalinApplication.BeginInvoke((Action)RefreshCountText, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// 关闭队列
        /// </summary>
        /// <param name="requestWindowClose">是否请求关闭承载窗口；自行管理窗口关闭时应传 true</param>
        public void CloseQueue(bool requestWindowClose)
        {
            // The RFID report is sent before Dispose unsubscribes and cancels the executor.
            FlushRfidPrintSuccessLabelCount();
            Dispose();
            // ClosedAction runs at most once, even across repeated calls.
            if (!closeActionRaised && options.ClosedAction != null)
            {
                closeActionRaised = true;
                options.ClosedAction();
            }
            // With false, the caller manages the window itself and CloseRequested is not raised.
            if (!requestWindowClose || closeRequestedRaised)
            {
                return;
            }

            closeRequestedRaised = true;
            CloseRequested?.Invoke();
        }

        /// <summary>
        /// 释放托管和非托管资源
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return at once.
            if (disposed)
            {
                return;
            }
            disposed = true;
            // Clearing waitPrint and then calling Set lets the refresh thread leave WaitOne and
            // find the loop condition false.
            waitPrint = false;
            autoResetEvent.Set();

            // 等待刷新线程退出后再释放信号量，避免线程仍在Wait/Set时抛ObjectDisposedException
            if (threadRefresh != null && threadRefresh.IsAlive)
            {
                // Join is bounded at 500 ms, so Dispose returns even if the thread has not yet
                // exited.
                threadRefresh.Join(500);
            }

            UnsubscribePrintEvents();

            if (PrintExecutor != null)
            {
                // The executor is cancelled and then dropped, so later commands skip it.
                PrintExecutor.CancelExecutor();
                PrintExecutor = null;
            }

            autoResetEvent.Dispose();
        }
    }

    /// <summary>
    /// 公共队列内部任务
    /// </summary>
    public class PrintQueueItemViewModel : Bindable
    {
        private PrintQueueState printState;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintQueueItemViewModel(PrintQueueJobModel job)
        {
            // When job is null, the name is empty and PrintNumber is 0.
            this.Job = job;
            this.Name = job == null ? string.Empty : job.Name;
            this.PrintNumber = job == null ? 0 : job.PrintNumber;
            // Setting through the property also fills PrintStateStr.
            this.PrintState = PrintQueueState.Wait;
            this.AlPrintNum = 0;
        }

        /// <summary>
        /// 标签任务
        /// </summary>
        public PrintQueueJobModel Job { get; private set; }

        /// <summary>
        /// 标签名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 打印的张数
        /// </summary>
        public int PrintNumber { get; private set; }

        /// <summary>
        /// 已经打印的张数
        /// </summary>
        public int AlPrintNum { get; set; }

        /// <summary>
        /// 打印状态,用于外部传入设置打印状态
        /// </summary>
        public string PrintStateStr { get; set; }

        /// <summary>
        /// 等待打印
        /// </summary>
        public bool IsWait
        {
            // A paused item counts as waiting for display purposes.
            get { return this.printState == PrintQueueState.Wait || this.printState == PrintQueueState.Pause; }
        }

        /// <summary>
        /// 正在打印
        /// </summary>
        public bool IsPrinting
        {
            get { return this.printState == PrintQueueState.Printing; }
        }

        /// <summary>
        /// 已经打印
        /// </summary>
        public bool IsPrinted
        {
            get { return this.printState == PrintQueueState.Printed; }
        }

        /// <summary>
        /// 打印状态
        /// </summary>
        public PrintQueueState PrintState
        {
            get
            {
                return this.printState;
            }
            set
            {
                // Each state sets a localized display text, replacing any text set by
                // SetPrintStateText, and all the derived flags raise change notifications.
                this.printState = value;
                switch (value)
                {
                    case PrintQueueState.Wait:
                        PrintStateStr = "Key_等待打印".Localize("Full", "等待打印");
                        break;
                    case PrintQueueState.Printing:
                        PrintStateStr = "Key_正在打印".Localize("Full", "正在打印");
                        break;
                    case PrintQueueState.Printed:
                        PrintStateStr = "Key_已打印".Localize("Full", "已打印");
                        break;
                    case PrintQueueState.Pause:
                        PrintStateStr = "Key_暂停打印".Localize("Full", "暂停打印");
                        break;
                }

                this.RaiseNotifyPropertyChanged("IsWait");
                this.RaiseNotifyPropertyChanged("IsPrinting");
                this.RaiseNotifyPropertyChanged("IsPrinted");
                this.RaiseNotifyPropertyChanged("PrintStateStr");
            }
        }

        /// <summary>
        /// Overrides the display text without changing the state; the next PrintState assignment
        /// replaces it.
        /// </summary>
        public void SetPrintStateText(string text)
        {
            this.PrintStateStr = text;
            this.RaiseNotifyPropertyChanged("PrintStateStr");
        }
    }
}
