/*
 * Drives a paged, filterable history screen of cashier daily summaries. The main view model holds
 * the date range, page and cashier filter. It calls the report service inside
 * WaitingWorkerThread.LockForWPF and wraps each returned log in a row view model. Each row reports
 * checkbox changes back through a callback, so the parent keeps SelectedCount and IsAllSelected in
 * step, and the checked rows feed a ticket template sent to the print service. Each query builds
 * pay method columns from the custom pay methods in its result, and every row stores its amounts
 * in a map keyed by the same "P_" key so the view can bind them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.ReportModule.Print;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.ReportModule.ViewModels.DailySummary
{
    /// <summary>
    /// 日结历史报表业务视图模型
    /// </summary>
    public class DailySummaryHistoryViewModel : Bindable, IDisposable
    {
        /// <summary>
        /// Used as the starting page size and as the fallback whenever PageSize is set below 1.
        /// </summary>
        private const int DefaultPageSize = 10;

        /// <summary>
        /// Resolved once at construction and used for every alert this view model shows.
        /// </summary>
        private readonly IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();

        /// <summary>
        /// True only inside SetCurrPageSilently. It stops the CurrPage setter from calling Load,
        /// which would otherwise run a second query while Load or ApplyResponse is moving the page
        /// itself.
        /// </summary>
        private bool isUpdatingPage;
        /// <summary>
        /// True only while SelectAllItems loops over the rows. Each row's callback then skips its
        /// recount, and one count runs after the loop.
        /// </summary>
        private bool isUpdatingSelection;
        private List<DailySummaryHistoryItemViewModel> items = new List<DailySummaryHistoryItemViewModel>();
        private List<DailySummaryHistoryCashierOption> cashierOptions = new List<DailySummaryHistoryCashierOption>();
        private List<DailySummaryHistoryPayMethodColumn> payMethodColumns = new List<DailySummaryHistoryPayMethodColumn>();
        private DateTime beginDateTime;
        private DateTime endDateTime;
        private int currPage;
        private int pageSize;
        private int totalSize;
        private string jumpPageText;
        private int selectedCount;
        private bool isAllSelected;
        private long? selectedCashierUid;
        private bool isEmpty;

        /// <summary>
        /// The constructor fills the cashier options but runs no query, so the caller must call
        /// Load. IsEmpty starts true so the empty placeholder shows before the first query.
        /// </summary>
        public DailySummaryHistoryViewModel(DateTime beginDateTime, DateTime endDateTime)
        {
            this.beginDateTime = beginDateTime;
            this.endDateTime = endDateTime;
            this.pageSize = DefaultPageSize;
            this.currPage = 1;
            this.jumpPageText = this.currPage.ToString();
            this.isEmpty = true;
            this.InitCashierOptions();
        }

        #region 表格列和控件绑定属性

        /// <summary>
        /// 查询开始时间
        /// </summary>
        public DateTime BeginDateTime
        {
            get { return this.beginDateTime; }
            set
            {
                this.beginDateTime = value;
                this.RaiseNotifyPropertyChanged("BeginDateTime");
            }
        }

        /// <summary>
        /// 查询结束时间
        /// </summary>
        public DateTime EndDateTime
        {
            get { return this.endDateTime; }
            set
            {
                this.endDateTime = value;
                this.RaiseNotifyPropertyChanged("EndDateTime");
            }
        }

        /// <summary>
        /// 当前分页页号
        /// </summary>
        public int CurrPage
        {
            get { return this.currPage; }
            set
            {
                if (this.currPage == value)
                {
                    return;
                }

                // Pages below 1 become 1. The equality check compares the raw value, so setting 0
                // while on page 1 still raises the notification and reloads page 1.
                this.currPage = value < 1 ? 1 : value;
                this.RaiseNotifyPropertyChanged("CurrPage");
                // Keeps the jump-to-page text box in step with the page actually shown.
                this.JumpPageText = this.currPage.ToString();

                // A page change from the pager reloads with Load(false), so the filters stay and
                // only the page moves.
                if (!this.isUpdatingPage)
                {
                    this.Load(false);
                }
            }
        }

        /// <summary>
        /// 分页每页显示的项数
        /// </summary>
        public int PageSize
        {
            get { return this.pageSize; }
            set
            {
                // Does not reload. PageCount is raised as well because it is derived from this
                // value.
                this.pageSize = value < 1 ? DefaultPageSize : value;
                this.RaiseNotifyPropertyChanged("PageSize");
                this.RaiseNotifyPropertyChanged("PageCount");
            }
        }

        /// <summary>
        /// 分页总条数
        /// </summary>
        public int TotalSize
        {
            get { return this.totalSize; }
            set
            {
                this.totalSize = value;
                this.RaiseNotifyPropertyChanged("TotalSize");
                this.RaiseNotifyPropertyChanged("TotalSizeText");
                this.RaiseNotifyPropertyChanged("PageCount");
            }
        }

        /// <summary>
        /// 分页总页数
        /// </summary>
        public int PageCount
        {
            get
            {
                // Ceiling division. With 25 records and a page size of 10, 25 % 10 is 5, so the
                // count is 2 + 1 = 3 pages. With 20 records it is exactly 2 pages. No records give
                // 0 pages, which JumpToInputPage treats as nowhere to go.
                if (this.PageSize <= 0 || this.TotalSize <= 0)
                {
                    return 0;
                }

                if (this.TotalSize % this.PageSize != 0)
                {
                    return this.TotalSize / this.PageSize + 1;
                }

                return this.TotalSize / this.PageSize;
            }
        }

        /// <summary>
        /// 分页输入页码
        /// </summary>
        public string JumpPageText
        {
            get { return this.jumpPageText; }
            set
            {
                this.jumpPageText = value;
                this.RaiseNotifyPropertyChanged("JumpPageText");
            }
        }

        /// <summary>
        /// 前端界面显示的总条数文本
        /// </summary>
        public string TotalSizeText
        {
            get { return string.Format("共 {0} 条记录".Localize(), this.TotalSize); }
        }

        /// <summary>
        /// 前端页面绑定数据
        /// </summary>
        public List<DailySummaryHistoryItemViewModel> Items
        {
            get { return this.items; }
            set
            {
                // A null list becomes an empty list so Count and the LINQ in UpdateSelectedCount
                // never see null. Every replacement recomputes IsEmpty and the selection. New rows
                // start unchecked, so a fresh page shows 0 selected and an unchecked header.
                this.items = value ?? new List<DailySummaryHistoryItemViewModel>();
                this.RaiseNotifyPropertyChanged("Items");
                this.IsEmpty = this.items.Count == 0;
                this.UpdateSelectedCount();
            }
        }

        /// <summary>
        /// 数据列表中已勾选的日结记录数量
        /// </summary>
        public int SelectedCount
        {
            get { return this.selectedCount; }
            private set
            {
                // Negative counts become 0. CanPrintSummary is raised here because it depends only
                // on this count.
                this.selectedCount = value < 0 ? 0 : value;
                this.RaiseNotifyPropertyChanged("SelectedCount");
                this.RaiseNotifyPropertyChanged("SelectedCountText");
                this.RaiseNotifyPropertyChanged("CanPrintSummary");
            }
        }

        /// <summary>
        /// 前端界面显示的已选择数量文本
        /// </summary>
        public string SelectedCountText
        {
            get { return string.Format("已选择 {0} 次日结".Localize(), this.SelectedCount); }
        }

        /// <summary>
        /// 是否允许点击打印汇总报表
        /// </summary>
        public bool CanPrintSummary
        {
            get { return this.SelectedCount > 0; }
        }

        /// <summary>
        /// 是否全部勾选
        /// </summary>
        public bool IsAllSelected
        {
            get { return this.isAllSelected; }
            set
            {
                // The guard stops a repeated value from resetting every row. This setter is the
                // header checkbox path. SetIsAllSelectedSilently writes the field directly, so
                // recounts never reach SelectAllItems.
                if (this.isAllSelected == value)
                {
                    return;
                }

                this.isAllSelected = value;
                this.RaiseNotifyPropertyChanged("IsAllSelected");
                this.SelectAllItems(value);
            }
        }

        /// <summary>
        /// 收银员筛选项
        /// </summary>
        public List<DailySummaryHistoryCashierOption> CashierOptions
        {
            get { return this.cashierOptions; }
            private set
            {
                this.cashierOptions = value ?? new List<DailySummaryHistoryCashierOption>();
                this.RaiseNotifyPropertyChanged("CashierOptions");
            }
        }

        /// <summary>
        /// 当前选中的收银员主键
        /// </summary>
        public long? SelectedCashierUid
        {
            get { return this.selectedCashierUid; }
            set
            {
                // Changing the cashier does not reload. The filter takes effect on the next Load
                // call, and null means all cashiers.
                this.selectedCashierUid = value;
                this.RaiseNotifyPropertyChanged("SelectedCashierUid");
            }
        }

        /// <summary>
        /// 当前数据中出现过的自定义支付方式列
        /// </summary>
        public List<DailySummaryHistoryPayMethodColumn> PayMethodColumns
        {
            get { return this.payMethodColumns; }
            private set
            {
                this.payMethodColumns = value ?? new List<DailySummaryHistoryPayMethodColumn>();
                this.RaiseNotifyPropertyChanged("PayMethodColumns");
                // Raised on every assignment, including after each successful query, even when the
                // columns are unchanged. Subscribers can rebuild the grid columns here.
                this.PayMethodColumnsChanged?.Invoke();
            }
        }

        /// <summary>
        /// 对应前端窗口界面中的缺省界面
        /// </summary>
        public bool IsEmpty
        {
            get { return this.isEmpty; }
            set
            {
                this.isEmpty = value;
                this.RaiseNotifyPropertyChanged("IsEmpty");
            }
        }

        /// <summary>
        /// 支付方式列调整后，页面端需要刷新表格列
        /// </summary>
        public event Action PayMethodColumnsChanged;

        #endregion

        #region 查询与分页方法

        /// <summary>
        /// 加载日结历史列表
        /// </summary>
        /// <param name="resetPage">是否需要重置到第一页，条件变更和查询确认时需要重置</param>
        public void Load(bool resetPage)
        {
            // An invalid range only alerts. The current rows and page stay as they were.
            if (!this.IsDateRangeValid())
            {
                return;
            }

            // The page is reset silently before the request. The query then asks for page 1
            // without a second Load starting from the CurrPage setter.
            if (resetPage)
            {
                this.SetCurrPageSilently(1);
            }

            // msg and response are written inside the lambda that LockForWPF runs behind a waiting
            // message. Success needs a non-null response and an empty message.
            var msg = string.Empty;
            CashierDailySummaryLogsResponse response = null;
            var success = WaitingWorkerThread.LockForWPF("正在查询日结历史，请稍后！".Localize(), () =>
            {
                var reportServices = ObjectsContainer.GetObject<IReportServices>();
                // Dates are sent as "yyyy-MM-dd HH:mm:ss" strings. A null cashierUid comes from
                // the "all cashiers" option.
                response = reportServices.LoadCashierDailySummaryLogs(new LoadCashierDailySummaryLogsRequest
                {
                    beginDateTime = this.BeginDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    endDateTime = this.EndDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    currPage = this.CurrPage,
                    pageSize = this.PageSize,
                    cashierUid = this.SelectedCashierUid
                }, out msg);

                return response != null && string.IsNullOrEmpty(msg);
            });

            if (!success)
            {
                // The service's own message is shown when present, otherwise a generic failure
                // text. On failure the previous rows stay on screen.
                this.messageController.Alert(string.IsNullOrEmpty(msg) ? "查询日结历史失败！".Localize() : msg);
                return;
            }

            this.ApplyResponse(response);
        }

        private bool IsDateRangeValid()
        {
            if (this.BeginDateTime > this.EndDateTime)
            {
                this.messageController.Alert("开始时间不能大于结束时间！".Localize());
                return false;
            }

            return true;
        }

        private void InitCashierOptions()
        {
            // The first option has a null uid, meaning no cashier filter. Repository cashiers
            // follow in order of JobNumber.
            var options = new List<DailySummaryHistoryCashierOption>
            {
                new DailySummaryHistoryCashierOption(null, "全部收银员".Localize())
            };

            try
            {
                var cashierRepository = ObjectsContainer.GetObject<ICashierRepository>();
                var cashiers = cashierRepository.GetAllCashier();
                if (cashiers != null)
                {
                    foreach (var cashier in cashiers.OrderBy(item => item.JobNumber))
                    {
                        options.Add(new DailySummaryHistoryCashierOption(cashier.UId, this.CreateCashierDisplayName(cashier)));
                    }
                }
            }
            catch
            {
            }

            this.CashierOptions = options;
            this.SelectedCashierUid = null;
        }

        /// <summary>
        /// For job number "007" and name "Li" this gives "007 Li". Without a job number it gives
        /// the name alone, or an empty string when the name is null.
        /// </summary>
        private string CreateCashierDisplayName(Cashier cashier)
        {
            if (cashier == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(cashier.JobNumber))
            {
                return cashier.Name ?? string.Empty;
            }

            return string.Format("{0} {1}", cashier.JobNumber, cashier.Name);
        }

        private void ApplyResponse(CashierDailySummaryLogsResponse response)
        {
            // A null response clears columns, rows and total, which leaves PageCount at 0.
            if (response == null)
            {
                this.PayMethodColumns = new List<DailySummaryHistoryPayMethodColumn>();
                this.Items = new List<DailySummaryHistoryItemViewModel>();
                this.TotalSize = 0;
                return;
            }

            // The server's page and page size win when positive, otherwise the request values
            // stay. The page is set silently so this does not start another Load. PageSize and
            // TotalSize each raise PageCount.
            this.SetCurrPageSilently(response.currPage > 0 ? response.currPage : this.CurrPage);
            this.PageSize = response.pageSize > 0 ? response.pageSize : this.PageSize;
            this.TotalSize = response.totalSize;

            // Columns are assigned before Items. The columns event therefore fires, and the grid
            // columns exist, before rows with their amount maps are bound.
            var sourceItems = response.result ?? new List<CashierDailySummaryLog>();
            this.PayMethodColumns = this.CreatePayMethodColumns(sourceItems);
            // Each row gets OnItemSelectionChanged as its callback. The Items setter then recounts
            // the selection, which is 0 for these new rows.
            this.Items = sourceItems.Select(item => new DailySummaryHistoryItemViewModel(item, this.OnItemSelectionChanged)).ToList();
        }

        /// <summary>
        /// 打印当前选中的日结记录对应的汇总报表
        /// </summary>
        public void PrintSelectedSummary()
        {
            // Only checked, non-null rows of the current page count. Rows are rebuilt on every
            // load, so checks made on another page do not carry over.
            var selectedItems = this.Items == null
                ? new List<DailySummaryHistoryItemViewModel>()
                : this.Items.Where(item => item != null && item.IsSelected).ToList();

            if (selectedItems.Count == 0)
            {
                this.messageController.Alert("请先选择需要打印的日结记录！".Localize());
                return;
            }

            try
            {
                // The checked rows are built into a ticket template and queued as a ticket print
                // task with its data reader. Any exception is logged and shown as a printer alert,
                // and nothing is retried.
                var template = DailySummaryHistoryTicketTemplate.Create(selectedItems);
                PrintServiceFactory.Create().AddPrintTask(PrintAction.Ticket, template, new DailySummaryHistoryTicketDataReader());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("打印日结汇总报表失败。".Localize(), ex);
                this.messageController.Alert("打印汇总报表失败，请检查小票打印机！".Localize());
            }
        }

        /// <summary>
        /// 跳转到指定页表
        /// </summary>
        public void JumpToInputPage()
        {
            int targetPage;
            // Non-numeric input alerts and puts the current page number back into the text box.
            if (!int.TryParse(this.JumpPageText, out targetPage))
            {
                this.messageController.Alert("请输入正确的页码！".Localize());
                this.JumpPageText = this.CurrPage.ToString();
                return;
            }

            // With no pages there is nowhere to jump. The text shows "0" and no query runs.
            if (this.PageCount <= 0)
            {
                this.JumpPageText = "0";
                return;
            }

            // Out-of-range input is clamped. With 3 pages, an input of 7 becomes 3 and an input of
            // -2 becomes 1.
            if (targetPage < 1)
            {
                targetPage = 1;
            }

            if (targetPage > this.PageCount)
            {
                targetPage = this.PageCount;
            }

            // This goes through the public setter, so it triggers Load(false) unless the target
            // equals the current page.
            this.CurrPage = targetPage;
        }

        private void SelectAllItems(bool isSelected)
        {
            if (this.Items == null)
            {
                this.UpdateSelectedCount();
                return;
            }

            // Per-row callbacks are muted during the loop, and one recount follows. On an empty
            // list that recount sets the header back to unchecked.
            this.isUpdatingSelection = true;
            foreach (var item in this.Items)
            {
                if (item != null)
                {
                    item.IsSelected = isSelected;
                }
            }
            this.isUpdatingSelection = false;

            this.UpdateSelectedCount();
        }

        private void OnItemSelectionChanged()
        {
            if (this.isUpdatingSelection)
            {
                return;
            }

            this.UpdateSelectedCount();
        }

        private void UpdateSelectedCount()
        {
            // With 10 rows all checked, SelectedCount is 10 and the header is checked. Unchecking
            // one gives 9 and an unchecked header. An empty list never counts as all selected.
            var selectedCount = this.Items == null
                ? 0
                : this.Items.Count(item => item != null && item.IsSelected);

            this.SelectedCount = selectedCount;
            this.SetIsAllSelectedSilently(this.Items != null && this.Items.Count > 0 && selectedCount == this.Items.Count);
        }

        /// <summary>
        /// Writes the field directly rather than using IsAllSelected. That setter would call
        /// SelectAllItems and overwrite the rows the user just checked.
        /// </summary>
        private void SetIsAllSelectedSilently(bool value)
        {
            if (this.isAllSelected == value)
            {
                return;
            }

            this.isAllSelected = value;
            this.RaiseNotifyPropertyChanged("IsAllSelected");
        }
        #endregion

        // 支付方式列是当前查询结果中动态产生的。
        // 这个方法会去重结果中的自定义支付方式，固定支付方式（现金、银联）不进入动态列。
        private List<DailySummaryHistoryPayMethodColumn> CreatePayMethodColumns(List<CashierDailySummaryLog> sourceItems)
        {
            var columns = new List<DailySummaryHistoryPayMethodColumn>();
            if (sourceItems == null || sourceItems.Count == 0)
            {
                return columns;
            }

            // Entries are filtered by code or name, then grouped by code. The first entry of each
            // code supplies the column name, and columns follow the order in which codes first
            // appear across the rows.
            var payMethods = sourceItems
                .Where(item => item.exts != null)
                .SelectMany(item => item.exts)
                // 中文注释：现金和银联已经有固定销售金额列显示，动态支付方式列只承载自定义支付方式。
                .Where(item => item != null && !this.IsFixedPayMethod(item))
                .GroupBy(item => item.payMethodCode)
                .Select(group => group.First());

            foreach (var payMethod in payMethods)
            {
                columns.Add(new DailySummaryHistoryPayMethodColumn(payMethod.payMethodCode, payMethod.payMethodName));
            }

            return columns;
        }

        private bool IsFixedPayMethod(CashierDailySummaryPayMethod payMethod)
        {
            // 中文注释：1 是现金，3 是银联；兼容当前模型里直接写固定文字的场景。
            if (payMethod.payMethodCode == 1 || payMethod.payMethodCode == 3)
            {
                return true;
            }

            // A null name is treated as empty. Matching by name also catches cash or UnionPay
            // entries stored under other codes.
            var payMethodName = payMethod.payMethodName ?? string.Empty;
            return payMethodName == "现金" || payMethodName == "现金支付" || payMethodName == "银联" || payMethodName == "银联支付";
        }

        private void SetCurrPageSilently(int page)
        {
            // The setter still raises its notifications and syncs JumpPageText. Only the reload is
            // skipped.
            this.isUpdatingPage = true;
            this.CurrPage = page;
            this.isUpdatingPage = false;
        }

        /// <summary>
        /// Empty; nothing here is released.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// 日结历史收银员筛选项
    /// </summary>
    public class DailySummaryHistoryCashierOption
    {
        public DailySummaryHistoryCashierOption(long? cashierUid, string displayName)
        {
            this.CashierUid = cashierUid;
            this.DisplayName = displayName;
        }

        /// <summary>
        /// A null value marks the all-cashiers entry, which Load sends as no filter.
        /// </summary>
        public long? CashierUid { get; private set; }

        public string DisplayName { get; private set; }
    }

    /// <summary>
    /// 日结历史表格行模型
    /// 金额显示格式为 "￥{0}"。
    /// </summary>
    public class DailySummaryHistoryItemViewModel : Bindable
    {
        /// <summary>
        /// Never null after construction. An empty log stands in for a null source, so the getters
        /// need no null checks.
        /// </summary>
        private readonly CashierDailySummaryLog source;
        /// <summary>
        /// The parent's recount callback. It may be null, in which case checks are only stored.
        /// </summary>
        private readonly Action selectionChanged;
        private bool isSelected;

        public DailySummaryHistoryItemViewModel(CashierDailySummaryLog source, Action selectionChanged)
        {
            this.source = source ?? new CashierDailySummaryLog();
            this.selectionChanged = selectionChanged;
            // Computed once. The source is readonly, so the map never needs refreshing.
            this.DynamicPayMethodAmounts = this.CreateDynamicPayMethodAmounts(this.source);
        }

        /// <summary>
        /// 是否被勾选，用于批量打印当前选中记录
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected == value)
                {
                    return;
                }

                this.isSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");
                // Fires after the notification so the parent can recount, unless SelectAllItems
                // has muted it.
                if (this.selectionChanged != null)
                {
                    this.selectionChanged();
                }
            }
        }

        /// <summary>
        /// 动态支付方式金额集合，key 对应支付方式列的 Key
        /// </summary>
        public DailySummaryHistoryPayMethodAmountMap DynamicPayMethodAmounts { get; private set; }

        /// <summary>
        /// 日结开始时间
        /// </summary>
        public string StartTime
        {
            // The format puts the date and the time on separate lines for the grid cell.
            get { return string.Format("{0:yyyy/MM/dd\r\nHH:mm:ss}", this.source.startDate); }
        }

        public DateTime StartDateTime
        {
            get { return this.source.startDate; }
        }

        /// <summary>
        /// 日结结束时间
        /// </summary>
        public string EndTime
        {
            get { return string.Format("{0:yyyy/MM/dd\r\nHH:mm:ss}", this.source.endDate); }
        }

        public DateTime EndDateTime
        {
            get { return this.source.endDate; }
        }

        /// <summary>
        /// 收银员信息（前端展示：名称换行工号）
        /// </summary>
        public string CashierInfo
        {
            get
            {
                if (string.IsNullOrEmpty(this.source.cashierJobNumber))
                {
                    return this.source.cashierName ?? string.Empty;
                }

                // The grid shows the name and job number on two lines. PrintCashierInfo puts them
                // on one line with the number in parentheses.
                return string.Format("{0}\r\n{1}", this.source.cashierName, this.source.cashierJobNumber);
            }
        }

        /// <summary>
        /// 收银员打印信息（汇总报表单行，名称后带工号）
        /// </summary>
        public string PrintCashierInfo
        {
            get
            {
                if (string.IsNullOrEmpty(this.source.cashierJobNumber))
                {
                    return this.source.cashierName ?? string.Empty;
                }

                return string.Format("{0}({1})", this.source.cashierName, this.source.cashierJobNumber);
            }
        }

        /// <summary>
        /// 销售总额（格式化）
        /// </summary>
        public string TotalAmount
        {
            get { return this.FormatMoney(this.source.totalAmount); }
        }

        /// <summary>
        /// 销售总额（数值，供排序使用）
        /// </summary>
        public decimal TotalAmountValue
        {
            get { return this.source.totalAmount; }
        }

        /// <summary>
        /// 净销售额（格式化）
        /// </summary>
        public string NetSales
        {
            get { return this.FormatMoney(this.source.netSales); }
        }

        /// <summary>
        /// 净销售额（数值，供排序使用）
        /// </summary>
        public decimal NetSalesValue
        {
            get { return this.source.netSales; }
        }

        /// <summary>
        /// 总销售金额（现金，格式化）
        /// </summary>
        public string TotalAmountCash
        {
            get { return this.FormatMoney(this.source.totalAmountCash); }
        }

        /// <summary>
        /// 总销售金额（刷卡/银联，格式化）
        /// </summary>
        public string TotalAmountCard
        {
            get { return this.FormatMoney(this.source.totalAmountCard); }
        }

        /// <summary>
        /// 总销售数量，最多保留两位小数
        /// </summary>
        public string TotalQuantity
        {
            // "0.##" drops trailing zeros. For example, 3.456 shows as "3.46", 2.50 as "2.5" and 5
            // as "5".
            get { return string.Format("{0:0.##}", this.source.totalQuantity); }
        }

        /// <summary>
        /// 总销售数量（数值，供排序使用）
        /// </summary>
        public decimal TotalQuantityValue
        {
            get { return this.source.totalQuantity; }
        }

        /// <summary>
        /// 堂食人数
        /// </summary>
        public string InStorePeopleCount
        {
            get { return this.source.inStorePeopleCount.ToString(); }
        }

        /// <summary>
        /// 金额格式化，显示为 "￥{0}"
        /// </summary>
        private string FormatMoney(decimal value)
        {
            // Every money string in the row goes through here, so all amounts share the same
            // prefix and conversion.
            return string.Format("￥{0}", PosTouch.AppConvert.ToDecimal(value));
        }

        /// <summary>
        /// 把单条日结记录携带的支付方式金额按支付方式汇总到金额集合中
        /// </summary>
        private DailySummaryHistoryPayMethodAmountMap CreateDynamicPayMethodAmounts(CashierDailySummaryLog source)
        {
            var amountMap = new DailySummaryHistoryPayMethodAmountMap();
            if (source.exts == null)
            {
                return amountMap;
            }

            // Entries are grouped by code and summed. Two entries with code 5 and amounts 10 and
            // 2.5 store 12.5, formatted, under "P_5". Fixed codes are stored too, though
            // CreatePayMethodColumns builds no column for them.
            var payMethods = source.exts.Where(item => item != null).GroupBy(item => item.payMethodCode);
            foreach (var payMethodGroup in payMethods)
            {
                // The key comes from CreateKey, so it matches the Key of the column built for the
                // same code.
                amountMap[DailySummaryHistoryPayMethodColumn.CreateKey(payMethodGroup.Key)] = this.FormatMoney(payMethodGroup.Sum(item => item.totalAmount));
            }

            return amountMap;
        }
    }

    /// <summary>
    /// 日结历史动态支付方式金额集合
    /// </summary>
    public class DailySummaryHistoryPayMethodAmountMap
    {
        /// <summary>
        /// Keys are column keys from CreateKey, and values are already formatted money strings.
        /// </summary>
        private readonly Dictionary<string, string> amounts = new Dictionary<string, string>();

        public string this[string key]
        {
            get
            {
                string value;
                // A missing or empty key returns an empty string rather than throwing, so a row
                // without that pay method gets a blank cell.
                if (string.IsNullOrEmpty(key) || !this.amounts.TryGetValue(key, out value))
                {
                    return string.Empty;
                }

                return value;
            }
            set
            {
                // Empty keys are ignored silently, and an existing key is overwritten.
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

                this.amounts[key] = value;
            }
        }
    }

    /// <summary>
    /// 日结历史当前数据中出现过的支付方式列定义
    /// </summary>
    public class DailySummaryHistoryPayMethodColumn
    {
        public DailySummaryHistoryPayMethodColumn(int payMethodCode, string payMethodName)
        {
            this.PayMethodCode = payMethodCode;
            this.PayMethodName = payMethodName;
            // The key is derived from the code, so columns and row amount maps agree without
            // sharing any state.
            this.Key = CreateKey(payMethodCode);
        }

        public int PayMethodCode { get; private set; }

        public string PayMethodName { get; private set; }

        public string Key { get; private set; }

        public static string CreateKey(int payMethodCode)
        {
            // Code 12 gives "P_12". The prefix keeps every key non-empty, so the amount map never
            // ignores a value set through it.
            return "P_" + payMethodCode;
        }
    }
}
