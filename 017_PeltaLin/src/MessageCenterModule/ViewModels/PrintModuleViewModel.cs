/*
 * Three view models behind a print-history screen. PrintHistoryViewModel queries the print history
 * repository one page at a time, filtering by status, print action and date range. It wraps each
 * result as a PrintHistoryItemViewModel, built from either a PrintTask or a KdsHistory record.
 * PrintHistoryDetailViewModel shows one task's rendered template and offers two actions: retry
 * rebuilds the document rows and requeues the task on its original adapter, and ignore marks the
 * task ignored and saves it. After a retry, an ignore or an ignore-all,
 * PrintFailedNotice.RefreshPrintErrorState is called so the failure indicator is recomputed.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.MessageCenterModule.ViewModels.PrintHistory;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PeltaLin.UIKit.Controls;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    /// <summary>
    /// Detail dialog model for one PrintTask. The operate type passed in decides which action
    /// button is shown and which caption is used.
    /// </summary>
    public class PrintHistoryDetailViewModel : Bindable
    {
        #region 属性
        /// <summary>
        /// Assigned by whoever opens the dialog. When it is null, both commands still run but leave
        /// the window open.
        /// </summary>
        public WindowEx PrintHistoryDetailWindow;
        private string printContent = null;
        /// <summary>
        /// 打印凭单历史记录
        /// </summary>
        /// <param name="printHistoryOperateType"></param>
        /// <param name="printTask"></param>
        public PrintHistoryDetailViewModel(PrintHistoryOperateType printHistoryOperateType, PrintTask printTask)
        {
            task = printTask;
            // The document is read here only for display; RetryCommand fetches it again from the
            // task.
            var doc = task.GetPrintDocument();
            var str = doc?.CurrentTemplate;
            if (!string.IsNullOrEmpty(str))
            {
                // Normalizes line endings. Every "\n" becomes Environment.NewLine ("\r\n" on
                // Windows), which turns existing "\r\n" pairs into "\r\r\n", and collapsing "\r\r"
                // back to "\r" repairs them. Example: "a\r\nb\nc" becomes "a\r\r\nb\r\nc" and then
                // "a\r\nb\r\nc".
                str = str.Replace("\n", Environment.NewLine).Replace("\r\r", "\r");
            }
            else
            {
                // A null document and an empty template both fall back to the same localized
                // placeholder text.
                str = "无打印内容！".Localize();
            }
            PrintContent = str;
            operateType = printHistoryOperateType;
            // Only Retry gets the retry caption; any other operate type gets the ignore caption.
            // Caption has no change notification, so it is effectively fixed once the constructor
            // finishes.
            Caption = operateType == PrintHistoryOperateType.Retry ? "重试".Localize() : "忽略".Localize();
        }

        public string PrintContent
        {
            get
            {
                return printContent;
            }
            set
            {
                printContent = value;
                this.RaiseNotifyPropertyChanged("PrintContent");
            }
        }

        private PrintHistoryOperateType operateType { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// The two visibility flags read the same field, so at most one of them is true.
        /// </summary>
        public bool IsShowIgnoreBtn
        {
            get
            {
                return operateType == PrintHistoryOperateType.Ignore;
            }
        }

        public bool IsShowRetryBtn
        {
            get
            {
                return operateType == PrintHistoryOperateType.Retry;
            }
        }

        private PrintTask task { get; set; }

        #endregion
        #region 操作

        /// <summary>
        /// Each read of this property creates a new ActionCommand. The handler re-parses the stored
        /// document and requeues the task only on the adapter it was first sent to.
        /// </summary>
        public IViewCommand RetryCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {

                    var m = InstanceFactory.Current.GetInstance<IMessageController>();
                    if (task == null)
                    {
                        m.Alert("打印内容不存在，请确认！".Localize());
                        return;
                    }

                    var service = PrintServiceFactory.Create();
                    // Adapters are prechecked for the task's print action, and the match is made
                    // by the adapter id stored on the task. When nothing matches, the handler ends
                    // with the printer-not-found alert at the bottom.
                    var agetns = service.PrecheckPrinterAdapter(task.PrintAction, false);
                    var adapter = agetns.Find(o => o.GetPrintAdapterId() == task.PrintAdapterId);

                    if (adapter != null)
                    {
                        // Driver-based adapters (Win32 and XPS) are rejected before any state on
                        // the task or document is changed.
                        if (adapter.PrintAdapterType == PrintAdapterType.Win32Printer || adapter.PrintAdapterType == PrintAdapterType.XpsPrinter)
                        {
                            m.Alert("暂不支持驱动打印重试！".Localize());
                            return;
                        }
                        var document = task.GetPrintDocument();
                        if (document == null)
                        {
                            m.Alert("打印内容不存在，请确认！".Localize());
                            return;
                        }

                        // When a provider type name was stored, the reader and the data model are
                        // rebuilt from their serialized form, and the input template is parsed
                        // again against that data to regenerate the rows.
                        if (document.TagProviderName != null)
                        {
                            var textTemplatePrintDataProvider = PrinterRetryUtils.ResumeReaderFromTypeName(document.TagProviderName);
                            var gDIPrintDataReader = textTemplatePrintDataProvider as PosTouch._Common.Printer.PrintDataReader.Label.GDIPrintDataReader;
                            var data = PrinterRetryUtils.DeserializeModel(document.TagModel);
                            // The deserialized model replaces the task's data source before either
                            // parsing branch runs, even if it came back null.
                            task.PrintDataSource = data;
                            // Label (GDI) readers use the JSON template processor. Every other
                            // reader goes through the text tag processor below.
                            if (gDIPrintDataReader != null)
                            {
                                TemplateJsonProcessor tagProcessor = new TemplateJsonProcessor();
                                //重新解析模板tag
                                document.Rows = tagProcessor.ParseRows(adapter, document.InputTemplate, data, gDIPrintDataReader);
                            }
                            else
                            {
                                var textProvider = textTemplatePrintDataProvider as ITextTemplatePrintDataProvider;
                                // With no deserialized data, the text branch leaves document.Rows
                                // as they were stored.
                                if (data != null)
                                {

                                    TemplateTagProcessor tagProcessor = new TemplateTagProcessor();
                                    //重新解析模板tag

                                    if (task.PrintAction == PrintAction.KitchenTicket && textProvider is TagKitchenTicketDataReader kitchenTicketDataReader)
                                    {
                                        // Kitchen tickets first hand the model's PrintSize to the
                                        // kitchen ticket reader, so parsing uses that size.
                                        var kictchenTicketPrintModel = data as KictchenTicketPrintModel;
                                        if (kictchenTicketPrintModel != null)
                                        {
                                            kitchenTicketDataReader.SetPrintSize(kictchenTicketPrintModel.PrintSize);
                                        }

                                        document.Rows = tagProcessor.ParseRows(adapter, document.InputTemplate, kictchenTicketPrintModel, kitchenTicketDataReader);
                                    }
                                    else
                                    {
                                        document.Rows = tagProcessor.ParseRows(adapter, document.InputTemplate, data, textProvider);
                                    }
                                }
                            }
                        }
                        else
                        {
                                //部分打印机不支持变量打印重试
                                var formatter = new TemplateFormatter();
                            // Without a provider name, the rows are regenerated from the stored
                            // template node. When the node is null, the existing rows are kept.
                            if (document.Node != null)
                                document.Rows = formatter.RowFormat(document.Node, true);
                        }

                        // State and the main-data flag are reset before queuing, so the print
                        // service handles the task as a fresh retry.
                        task.State = PrintState.Retry;
                        task.IsMainDataSent = false;
                        // The completion callback refreshes the global print error indicator.
                        service.AddPrintTask(task, new[] { adapter }, null, (t, a) =>
                        {
                            PrintFailedNotice.RefreshPrintErrorState();
                        });

                        // This alert only confirms that the retry was queued, not that printing
                        // succeeded.
                        m.Alert("发起打印重试成功！".Localize());

                        if (PrintHistoryDetailWindow != null)
                        {
                            // DialogResultEx is set before Close so the caller can see that an
                            // action was taken.
                            PrintHistoryDetailWindow.DialogResultEx = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
                            PrintHistoryDetailWindow.Close();
                        }
                    }
                    else
                    {
                        m.Alert("未能找到指定打印机！".Localize());
                    }

                });
            }
        }

        /// <summary>
        /// Marks the task as ignored and saves it through the repository.
        /// </summary>
        public IViewCommand IgnoreCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var m = InstanceFactory.Current.GetInstance<IMessageController>();
                    if (task == null)

                    {
                        m.Alert("打印内容不存在，请确认！".Localize());
                        return;
                    }
                    // The state is changed on the in-memory task before the save, so it reads
                    // Ignore even when the update returns false.
                    task.State = PrintState.Ignore;

                    var r = ObjectsContainer.GetObject<IPrintHistoryRepository>();
                    var result = r.UpdatePrintTask(task);
                    if (result)
                    {
                        m.Alert("异常打印记录忽略成功！".Localize());

                        // The error indicator is refreshed only when a window is attached.
                        if (PrintHistoryDetailWindow != null)
                        {
                            PrintFailedNotice.RefreshPrintErrorState();

                            PrintHistoryDetailWindow.DialogResultEx = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
                            PrintHistoryDetailWindow.Close();
                        }

                    }
                    else
                    {
                        m.Alert("异常打印记录忽略失败！".Localize());
                    }
                });
            }
        }
        #endregion
    }

    /// <summary>
    /// One row of the history list, built from either a PrintTask or a KdsHistory. Whichever
    /// constructor is used, the other backing field stays null, and the PrintTask and KdsHistory
    /// getters expose that choice.
    /// </summary>
    public class PrintHistoryItemViewModel : Bindable
    {
        #region 属性

        private PrintTask task;
        private POSExternalDeviceServiceFramework.Printer.Kds.KdsHistory history;
        private PrintHistoryViewModel tempViewModel;

        public PrintHistoryItemViewModel(PrintTask task, PrintHistoryViewModel tempViewModel)
        {
            this.task = task;
            this.tempViewModel = tempViewModel;
            var doc = task.GetPrintDocument();
            // Without a document or its common properties, Description and DeviceName stay null.
            if (doc != null && doc.CommonProperty != null)
            {

                Description = doc.CommonProperty.Description;
                DeviceName = doc.CommonProperty.DeviceName;
                // A non-empty address is appended on a second line in parentheses: device "Bar"
                // with address "X" shows as "Bar", a newline, then "(X)".
                if (!string.IsNullOrEmpty(doc.CommonProperty.Address))
                    DeviceName = DeviceName + Environment.NewLine + "(" + doc.CommonProperty.Address + ")";
            }

            Id = task.Id;
            // Date and time are split onto two lines: "yyyy/MM/dd", then "HH:mm:ss".
            PrintDateTime = task.AddQueueTime.ToString("yyyy/MM/dd") + Environment.NewLine + task.AddQueueTime.ToString("HH:mm:ss");
            PrintStatus = task.State.GetDescription();
            PrintType = task.PrintAction.GetDescription();
            PrintResultMsg = task.PrintResultMsg;

            if (doc != null)
                PrintContent = doc.CurrentTemplate;
            RetryTimes = task.RetryTimes;
        }

        /// <summary>
        /// KDS records are always labelled as kitchen tickets, and their TryCounter is shown as the
        /// retry count.
        /// </summary>
        public PrintHistoryItemViewModel(KdsHistory history, PrintHistoryViewModel tempViewModel)
        {
            this.history = history;
            this.tempViewModel = tempViewModel;

            Id = history.Id;
            Description = history.Description;
            DeviceName = history.DeviceName;
            if (!string.IsNullOrEmpty(history.DeviceAddress))
                DeviceName = DeviceName + Environment.NewLine + "(" + history.DeviceAddress + ")";

            PrintDateTime = history.CreateTime.ToString("yyyy/MM/dd") + Environment.NewLine + history.CreateTime.ToString("HH:mm:ss");
            PrintStatus = history.Status.GetDescription();
            PrintType = PrintAction.KitchenTicket.GetDescription();
            PrintResultMsg = history.ErrorMessage;

            PrintContent = history.Content;
            RetryTimes = history.TryCounter;
        }

        /// <summary>
        /// 打印历史记录描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 打印设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 打印单号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 打印时间
        /// </summary>
        public string PrintDateTime { get; set; }
        /// <summary>
        /// 打印状态
        /// </summary>
        public string PrintStatus { get; set; }

        /// <summary>
        /// 打印类型
        /// </summary>
        public string PrintType { get; set; }

        /// <summary>
        /// 打印回执消息
        /// </summary>
        public string PrintResultMsg { get; set; }

        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryTimes { get; set; }

        public string PrintContent { get; set; }

        /// <summary>
        /// 打印任务
        /// </summary>
        public PrintTask PrintTask
        {
            get
            {
                return task;
            }
        }

        public KdsHistory KdsHistory
        {
            get
            {
                return history;
            }
        }
        #endregion

    }

    /// <summary>
    /// Message-center component that lists print history with filters and paging, and shows the
    /// failed-print count as its message count.
    /// </summary>
    public class PrintHistoryViewModel : ComponentViewModel
    {
        #region 属性

        /// <summary>
        /// 翻页页码
        /// </summary>
        int pageNum;
        /// <summary>
        /// 每页查询条数
        /// </summary>
        int pageSize;
        /// <summary>
        /// 数据总条数
        /// </summary>
        int dataCount;

        /// <summary>
        /// Status choices shown in the filter, keyed by enum value with its description.
        /// </summary>
        Dictionary<PrintState, string> printStatusDic;

        Dictionary<PrintAction, string> printActions;

        PrintState printStatus;

        PrintAction printType;

        /// <summary>
        /// 查询开始日期
        /// </summary>
        DateTime beginTime = DateTime.Now;

        /// <summary>
        /// 查询截止日期
        /// </summary>
        DateTime endTime = DateTime.Now;

        List<PrintHistoryItemViewModel> printHistoryList;

        /// <summary>
        /// Icons are added only if their keys are absent. LoadMessageDataAsync is started before
        /// Init assigns the default filters, paging values and lookup dictionaries.
        /// </summary>
        public PrintHistoryViewModel()
        {
            Name = "打印历史".Localize();
            Id = "PeltaLin.MessageCenterModule.PrintHistory";
            if (!Icons.ContainsKey("MessageComponentIconKeys_Normal"))
            {
                Icons.Add("MessageComponentIconKeys_Normal", "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/PrintHistory_Gray.png");
            }
            if (!Icons.ContainsKey("MessageComponentIconKeys_Activated"))
            {
                Icons.Add("MessageComponentIconKeys_Activated", "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/PrintHistory.png");
            }

            printHistoryList = new List<PrintHistoryItemViewModel>();
            LoadMessageDataAsync();
            Init();
            IsVisible = true;
            SearchCommand = new ActionCommand(QueryPage);
            IgnoreAllCommand = new ActionCommand(IgnoreAll);
        }

        /// <summary>
        /// Sets the defaults: PrintType gets the enum's zero value, status is Fail, and the range
        /// runs from two days before today to the start of tomorrow, covering three calendar days.
        /// Page size is 20 and page number is 1.
        /// </summary>
        public void Init()
        {
            PrintType = 0;
            PrintStatus = PrintState.Fail;
            BeginTime = DateTime.Today.AddDays(-2);
            EndTime = DateTime.Today.AddDays(1);
            // Paging fields are written directly, bypassing the setters, so no query and no change
            // notification happen here.
            pageSize = 20;
            pageNum = 1;
            var dic = EnumExtensions.GetDescriptions<PrintState>().ToArray();
                PrintStatusDic = new Dictionary<PrintState, string>();
                foreach (var p in dic)
                {
                    // WaitingToPrint and Retry are left out of the status filter choices.
                    if (p.Key == PrintState.WaitingToPrint || p.Key == PrintState.Retry)
                        continue;
                    PrintStatusDic.Add(p.Key, p.Value);
                }

            var actions = EnumExtensions.GetDescriptions<PrintAction>().ToArray();
                // Assigned through the field, so unlike PrintStatusDic no change notification is
                // raised.
                printActions = new Dictionary<PrintAction, string>();
                foreach (var p in actions)
                {
                    // None is left out of the print-type choices.
                    if (p.Key == PrintAction.None)
                        continue;

                    printActions.Add(p.Key, p.Value);
                }

        }

        /// <summary>
        /// 翻页页码
        /// </summary>
        public int PageNum
        {
            get
            {
                return pageNum;
            }
            set
            {
                // Every assignment re-runs the query, even when the value does not change.
                pageNum = value;
                this.RaiseNotifyPropertyChanged("PageNum");
                QueryPage();
            }
        }

        /// <summary>
        /// 每页查询条数
        /// </summary>
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                // Changing the page size does not re-query; the next query picks it up.
                pageSize = value;
                this.RaiseNotifyPropertyChanged("PageSize");
            }
        }

        /// <summary>
        /// 数据总条数
        /// </summary>
        public int DataCount
        {
            get
            {
                return dataCount;
            }
            set
            {
                dataCount = value;
                this.RaiseNotifyPropertyChanged("DataCount");
            }
        }

        public Dictionary<PrintState, string> PrintStatusDic
        {
            get
            {
                return printStatusDic;
            }
            set
            {
                printStatusDic = value;
                this.RaiseNotifyPropertyChanged("PrintStatusDic");
            }
        }

        public Dictionary<PrintAction, string> PrintActions
        {
            get
            {
                return printActions;
            }
            set
            {
                printActions = value;
                this.RaiseNotifyPropertyChanged("PrintActions");
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public PrintState PrintStatus
        {
            get
            {
                return printStatus;
            }
            set
            {
                printStatus = value;
                this.RaiseNotifyPropertyChanged("PrintStatus");
            }
        }

        public PrintAction PrintType
        {
            get
            {
                return printType;
            }
            set
            {
                printType = value;
                this.RaiseNotifyPropertyChanged("PrintType");
            }
        }

        /// <summary>
        /// 查询开始日期
        /// </summary>
        public DateTime BeginTime
        {
            get
            {
                return beginTime;
            }
            set
            {
                beginTime = value;
                this.RaiseNotifyPropertyChanged("BeginTime");
            }
        }

        /// <summary>
        /// 查询截止日期
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                this.RaiseNotifyPropertyChanged("EndTime");
            }
        }

        public IViewCommand SearchCommand { get; private set; }
        public IViewCommand IgnoreAllCommand { get; private set; }

        public List<PrintHistoryItemViewModel> PrintHistoryList
        {
            get
            {
                return printHistoryList;
            }
            set
            {
                printHistoryList = value;
                this.RaiseNotifyPropertyChanged("PrintHistoryList");
            }
        }
        #endregion

        /// <summary>
        /// Sends both enum filters to the repository as ints, receives the total row count through
        /// the out parameter, and replaces the whole list so the binding is notified.
        /// </summary>
        internal void QueryPage()
        {
            var startTime = BeginTime;
            var endTime = EndTime;
            int dataCount = 0;
            var repository = InstanceFactory.Current.GetInstance<IPrintHistoryRepository>();
            var histroyList = repository.GetTasks((int)PrintStatus, (int)PrintType, startTime, endTime, PageNum, PageSize, out dataCount);

            this.DataCount = dataCount;
            PrintHistoryList = histroyList.Select(o =>
                  o.Key != null ? new PrintHistoryItemViewModel(o.Key, this) : new PrintHistoryItemViewModel(o.Value, this)).ToList();
        }

        /// <summary>
        /// Switches the status filter and shows the first page with one query. If already on page 1
        /// it queries directly; otherwise setting PageNum to 1 triggers the query through its
        /// setter.
        /// </summary>
        public void ApplyActivatedFilter(PrintState status)
        {
            this.PrintStatus = status;
            if (PageNum == 1)
            {
                QueryPage();
            }
            else
            {
                PageNum = 1;
            }
        }

        /// <summary>
        /// Load hook of the base component; it just queries with the current filters and page.
        /// </summary>
        protected override void LoadMessageDataCore()
        {
            QueryPage();
        }

        /// <summary>
        /// Only the count from the out parameter is used; the method's return value is ignored.
        /// </summary>
        public override void RefreshMessageCount()
        {
            int count;
            var r = InstanceFactory.Current.GetInstance<IPrintHistoryRepository>();
            r.IsExistFailedPrintHistory(out count);
            MessageCount = count;
        }

        /// <summary>
        /// 全部忽略前端打印异常记录
        /// </summary>
        private void IgnoreAll()
        {
            var message = InstanceFactory.Current.GetInstance<IMessageController>();
            if (message.OKCancel("确认忽略所有打印失败记录？".Localize(), "提示".Localize(), "确定".Localize(), "取消".Localize()) != PeltaLin.UIKit.Controls.MessageBoxResult.OK)
                return;

            var r = InstanceFactory.Current.GetInstance<IPrintHistoryRepository>();
            var res = r.IgnoreAllFailedPrintHistory();
            if (res)
            {
                message.Alert("一键忽略成功！".Localize());
            }
            else
            {
                message.Alert("一键忽略失败！".Localize());
            }
            PrintFailedNotice.RefreshPrintErrorState();
            RefreshMessageCount();
            QueryPage();
        }
    }
}
