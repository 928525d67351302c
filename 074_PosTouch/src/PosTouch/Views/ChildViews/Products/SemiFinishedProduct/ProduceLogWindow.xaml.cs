/*
 * Shows a modal, paged list of production records filtered by a date range and a keyword, with
 * totals for good quantity, substandard quantity and sell amount. ShowDialog hands the window to
 * the view model so that CloseCommand can close it. The window's Loaded event calls Initialize,
 * which runs the first query. QueryPage asks IProduceServices for one page behind a waiting lock,
 * and ApplyResult copies the totals, page number and rows into bindable properties. The
 * suppressPageQuery flag stops the page-number setter from starting another query while
 * ApplyResult syncs the page. ProduceLogItemViewModel turns each summary row into display text,
 * using finished-product fields first, then semi-finished ones, then "--".
 */
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.Products.SemiFinishedProduct
{
    public partial class ProduceLogWindow : WindowEx
    {
        public ProduceLogWindow()
        {
            InitializeComponent();
            // The first query waits for Loaded, by which time ShowDialog has already set
            // DataContext.
            this.Loaded += ProduceLogWindow_Loaded;
        }

        /// <summary>
        /// The view model holds the window only while the dialog is open; the finally block clears
        /// it even if ShowDialogEx throws, so CloseCommand then does nothing. The result of
        /// ShowDialogEx is returned as is.
        /// </summary>
        public static bool? ShowDialog(ProduceLogWindowViewModel produceLogWindowViewModel)
        {
            try
            {
                var window = new ProduceLogWindow();
                window.DataContext = produceLogWindowViewModel;
                produceLogWindowViewModel.DialogWindow = window;
                return window.ShowDialogEx();
            }
            finally
            {
                produceLogWindowViewModel.DialogWindow = null;
            }
        }

        private void ProduceLogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is ProduceLogWindowViewModel viewModel)
            {
                // Initialize guards itself with a flag, so a repeated Loaded event does not query
                // again.
                viewModel.Initialize();
            }
        }

        /// <summary>
        /// Opens a day picker limited to two years before through three years after the current
        /// year, owned by the text box's window. The text box keeps its date unless a day is
        /// picked.
        /// </summary>
        private void SelectDateTimeClick(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as DateTimePickerTextBox;
            var newDate = SelectDateTimeService.SelectDay(
                textBox.DateTime,
                PeltaLin.UIKit.Controls.DateTimeRange.Year.Create(DateTime.Now.Year - 2, DateTime.Now.Year + 3, null),
                PeltaLin.UIKit.Controls.DateTimeRange.Month.All,
                null,
                Window.GetWindow(textBox),
                "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (newDate.HasValue)
            {
                textBox.DateTime = newDate.Value;
            }
        }
    }

    [Serializable]
    public class ProduceLogWindowViewModel : BaseWPFViewModel<ProduceLogWindowViewModel>
    {
        /// <summary>
        /// Used until the service returns a positive pageSize.
        /// </summary>
        private const int DefaultPageSize = 9;

        /// <summary>
        /// Page-number changes made before Initialize only store the value and do not query.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Set only while ApplyResult writes the page number. Without it the setter would call
        /// QueryPage, which would call ApplyResult again.
        /// </summary>
        private bool suppressPageQuery = false;
        private DateTime startDate;
        private DateTime endDate;
        private string keyword;
        private int currentPageNumber;
        private int pageSize;
        private int total;
        private decimal totalGoodQuantity;
        private decimal totalSubstandardQuantity;
        private decimal totalSellAmount;
        private System.Collections.ObjectModel.ObservableCollection<ProduceLogItemViewModel> items;

        public ProduceLogWindowViewModel()
        {
            Title = "生产制作记录".Localize();
            BackTitle = "返回".Localize();
            // The default range runs from 30 days ago, clamped by CashierQueryRangeLimit, to
            // today.
            startDate = CashierQueryRangeLimit.Clamp(DateTime.Now.Date.AddDays(-30));
            endDate = DateTime.Now.Date;
            currentPageNumber = 1;
            pageSize = DefaultPageSize;
            items = new System.Collections.ObjectModel.ObservableCollection<ProduceLogItemViewModel>();
        }

        public WindowEx DialogWindow { get; set; }

        public string Title { get; private set; }

        public string BackTitle { get; private set; }

        public System.Collections.ObjectModel.ObservableCollection<ProduceLogItemViewModel> Items
        {
            get => items;
            set
            {
                items = value;
                this.NotifyPropertyChanged(t => t.Items);
            }
        }

        public DateTime StartDate
        {
            get => startDate;
            set
            {
                // An out-of-range date is clamped, not rejected: the message shows the month limit
                // (0 when GetLimitMonths returns null) and the clamped date is stored.
                var limitedDate = CashierQueryRangeLimit.Clamp(value);
                if (limitedDate != value)
                {
                    AppMessageBox.Show(string.Format("仅可查询{0}个月内的数据！".Localize(), CashierQueryRangeLimit.GetLimitMonths() ?? 0));
                }

                startDate = limitedDate;
                this.NotifyPropertyChanged(t => t.StartDate);
            }
        }

        public DateTime EndDate
        {
            get => endDate;
            set
            {
                // EndDate is neither clamped nor compared with StartDate here; ValidateQuery does
                // that at query time.
                endDate = value;
                this.NotifyPropertyChanged(t => t.EndDate);
            }
        }

        public string Keyword
        {
            get => keyword;
            set
            {
                keyword = value;
                this.NotifyPropertyChanged(t => t.Keyword);
            }
        }

        public int CurrentPageNumber
        {
            get => currentPageNumber;
            set
            {
                // The early return compares the raw value before clamping. So setting 0 while on
                // page 1 still stores 1, notifies and queries.
                if (currentPageNumber == value)
                {
                    return;
                }

                currentPageNumber = value <= 0 ? 1 : value;
                this.NotifyPropertyChanged(t => t.CurrentPageNumber);
                // Page changes query immediately, but only after Initialize and not while
                // ApplyResult is syncing the page.
                if (initialized && !suppressPageQuery)
                {
                    QueryPage(currentPageNumber);
                }
            }
        }

        public int PageSize
        {
            get => pageSize;
            private set
            {
                if (pageSize == value)
                {
                    return;
                }

                pageSize = value;
                this.NotifyPropertyChanged(t => t.PageSize);
            }
        }

        public int Total
        {
            get => total;
            private set
            {
                if (total == value)
                {
                    return;
                }

                total = value;
                this.NotifyPropertyChanged(t => t.Total);
            }
        }

        public decimal TotalGoodQuantity
        {
            get => totalGoodQuantity;
            private set
            {
                totalGoodQuantity = value;
                this.NotifyPropertyChanged(t => t.TotalGoodQuantity);
                // The Text property is computed, so it is notified together with the value it
                // formats.
                this.NotifyPropertyChanged(t => t.TotalGoodQuantityText);
            }
        }

        public decimal TotalSubstandardQuantity
        {
            get => totalSubstandardQuantity;
            private set
            {
                totalSubstandardQuantity = value;
                this.NotifyPropertyChanged(t => t.TotalSubstandardQuantity);
                this.NotifyPropertyChanged(t => t.TotalSubstandardQuantityText);
            }
        }

        public decimal TotalSellAmount
        {
            get => totalSellAmount;
            private set
            {
                totalSellAmount = value;
                this.NotifyPropertyChanged(t => t.TotalSellAmount);
                this.NotifyPropertyChanged(t => t.TotalSellAmountText);
            }
        }

        /// <summary>
        /// "0.####" keeps up to four decimals and drops trailing zeros, so 12.5000 shows as "12.5".
        /// The amount keeps two, so 3.456 shows as "3.46".
        /// </summary>
        public string TotalGoodQuantityText => TotalGoodQuantity.ToString("0.####");
        public string TotalSubstandardQuantityText => TotalSubstandardQuantity.ToString("0.####");
        public string TotalSellAmountText => TotalSellAmount.ToString("0.##");

        public void Initialize()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;
            QueryPage(CurrentPageNumber);
        }

        public IViewCommand CloseCommand
        {
            // Each read builds a new command. After the dialog has closed, DialogWindow is null
            // and the command does nothing.
            get => new ActionCommand(obj =>
            {
                if (DialogWindow != null)
                {
                    DialogWindow.DialogResult = false;
                    DialogWindow.Close();
                }
            });
        }

        public IViewCommand QueryCommand
        {
            get => new ActionCommand(obj =>
            {
                if (!ValidateQuery())
                {
                    return;
                }

                // On page 1 the setter would return early for the same value, so the query runs
                // directly. On any other page, setting 1 makes the setter run it.
                if (CurrentPageNumber == 1)
                {
                    QueryPage(1);
                }
                else
                {
                    CurrentPageNumber = 1;
                }
            });
        }

        private bool ValidateQuery()
        {
            // Only the date parts are compared, so a range that starts and ends on the same day is
            // valid.
            if (StartDate.Date > EndDate.Date)
            {
                AppMessageBox.Show("结束日期不能早于开始日期".Localize());
                return false;
            }

            return true;
        }

        private void QueryPage(int pageNumber)
        {
            // Checked again here because queries started by the page-number setter do not go
            // through QueryCommand.
            if (!ValidateQuery())
            {
                return;
            }

            // Starts as a generic failure text. The service's out parameter overwrites it inside
            // the lambda, so an empty message from the service means no box is shown.
            string msg = "查询生产制作记录失败".Localize();
            ProduceLogSummaryByPageResult result = null;
            bool bRet = WaitingWorkerThread.Lock(
                "生产制作记录".Localize(),
                "系统正在查询生产制作记录，请稍后...".Localize(),
                () =>
                {
                    IProduceServices produceServices = ObjectsContainer.GetObject<IProduceServices>();
                    // The range is sent as text: 00:00:00 on StartDate through 23:59:59 on
                    // EndDate, which is the next midnight minus one second.
                    result = produceServices.QueryProduceLogSummaryByPage(new QueryProduceLogSummaryByPageRequestModel(SecurityContext.Account)
                    {
                        produceStartTime = StartDate.Date.ToString("yyyy-MM-dd 00:00:00"),
                        produceEndTime = EndDate.Date.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"),
                        keyword = Keyword ?? string.Empty,
                        currPage = pageNumber,
                        pageSize = this.PageSize
                    }, out msg);
                    // The lambda succeeds only when the service returned a result.
                    return result != null;
                });

            // On failure the rows, totals and page number keep their previous values.
            if (!bRet)
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    AppMessageBox.Show(msg);
                }

                return;
            }

            ApplyResult(result, pageNumber);
        }

        private void ApplyResult(ProduceLogSummaryByPageResult result, int pageNumber)
        {
            // A null result becomes an empty one, so the totals and rows fall back to the defaults
            // of that type.
            if (result == null)
            {
                result = new ProduceLogSummaryByPageResult();
            }

            // A page size of zero or less keeps the current size, and a negative total is shown as
            // 0.
            PageSize = result.pageSize > 0 ? result.pageSize : PageSize;
            Total = result.totalSize < 0 ? 0 : result.totalSize;
            TotalGoodQuantity = result.totalGoodQuantity;
            TotalSubstandardQuantity = result.totalSubstandardQuantity;
            TotalSellAmount = result.totalSellAmount;

            suppressPageQuery = true;
            // The page number reported by the server wins over the one requested. When it is not
            // positive, the requested page is kept.
            CurrentPageNumber = result.currPage > 0 ? result.currPage : pageNumber;
            suppressPageQuery = false;

            List<ProduceLogItemViewModel> viewModels = new List<ProduceLogItemViewModel>();
            if (result.result != null && result.result.Count > 0)
            {
                // Row numbers continue across pages. On page 3 with 9 rows per page, the first row
                // is (3-1)*9+0+1 = 19.
                viewModels = result.result
                    .Select((item, index) => new ProduceLogItemViewModel(item, ((CurrentPageNumber - 1) * PageSize) + index + 1))
                    .ToList();
            }

            // The whole collection is replaced, so the Items setter raises one change
            // notification.
            Items = new System.Collections.ObjectModel.ObservableCollection<ProduceLogItemViewModel>(viewModels);
        }
    }

    [Serializable]
    public class ProduceLogItemViewModel
    {
        /// <summary>
        /// The row number is set even for a null item. A null item gets placeholder texts and
        /// leaves ProduceTimeText null.
        /// </summary>
        internal ProduceLogItemViewModel(ProduceLogSummaryItem item, int index)
        {
            IndexText = index.ToString();

            if (item == null)
            {
                ProduceTimeDisplayText = string.Empty;
                CashierName = "--";
                ProducerName = "--";
                ProductName = "--";
                SpecsName = "--";
                UnitName = "--";
                SellPriceText = "0";
                GoodQuantityText = "0";
                SubstandardQuantityText = "0";
                return;
            }

            ProduceTimeText = item.produceTime;
            ProduceTimeDisplayText = BuildProduceTimeDisplayText(ProduceTimeText);
            CashierName = string.IsNullOrWhiteSpace(item.cashierName) ? "--" : item.cashierName;
            // The producer is always shown as "--"; no item field feeds it.
            ProducerName = "--";
            ProductName = GetPreferredText(item.finishedProductName, item.semiFinishedProductName);
            SpecsName = string.IsNullOrWhiteSpace(item.finishedProductSpecsName) ? "--" : item.finishedProductSpecsName;
            UnitName = GetPreferredText(item.finishedProductUnitName, item.semiFinishedProductUnitName);
            SellPriceText = GetPreferredDecimal(item.finishedProductSellPrice, item.semiFinishedProductSellPrice).ToString("0.##");
            // The stock-add amount is used first and the quantity second. For example, stockAdd
            // null and quantity 2.5 show as "2.5".
            GoodQuantityText = GetPreferredDecimal(item.finishedProductStockAdd, item.finishedProductQuantity).ToString("0.####");
            // A missing substandard quantity shows as "0".
            SubstandardQuantityText = (item.substandardQuantity ?? 0m).ToString("0.####");
        }

        public string IndexText { get; private set; }

        public DateTime? ProduceTimeText { get; private set; }

        public string ProduceTimeDisplayText { get; private set; }

        public string CashierName { get; private set; }

        public string ProducerName { get; private set; }

        public string ProductName { get; private set; }

        public string SpecsName { get; private set; }

        public string UnitName { get; private set; }

        public string SellPriceText { get; private set; }

        public string GoodQuantityText { get; private set; }

        public string SubstandardQuantityText { get; private set; }

        /// <summary>
        /// The date and the time go on two lines, joined with Environment.NewLine, so the cell
        /// wraps at that point.
        /// </summary>
        private static string BuildProduceTimeDisplayText(DateTime? produceTime)
        {
            if (!produceTime.HasValue)
            {
                return string.Empty;
            }

            return produceTime.Value.ToString("yyyy/MM/dd") + Environment.NewLine + produceTime.Value.ToString("HH:mm:ss");
        }

        /// <summary>
        /// A primary that is only whitespace counts as missing, just like null or empty.
        /// </summary>
        private static string GetPreferredText(string primary, string secondary)
        {
            if (!string.IsNullOrWhiteSpace(primary))
            {
                return primary;
            }

            if (!string.IsNullOrWhiteSpace(secondary))
            {
                return secondary;
            }

            return "--";
        }

        /// <summary>
        /// Only null falls through: a primary value of 0 is still chosen over any secondary value.
        /// </summary>
        private static decimal GetPreferredDecimal(decimal? primary, decimal? secondary)
        {
            if (primary.HasValue)
            {
                return primary.Value;
            }

            if (secondary.HasValue)
            {
                return secondary.Value;
            }

            return 0m;
        }
    }
}
