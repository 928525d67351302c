/*
 * Backs a search screen that switches between two order lists. Deposit orders sit in the inherited
 * Orders and are paged by Search; request orders belong to a nested RequestOrderListViewModel with
 * its own date range. IsRequestOrderMode picks the mode, and its setter re-raises every dependent
 * visibility and text property so the view swaps panels. SearchCurrentMode, SearchNextPage,
 * ClearCurrentMode and the create command each branch on that flag, while RefreshAllModes reloads
 * both lists. Deposit searches start from SearchTime, chosen from preset ranges, and request
 * searches use RequestStartTime to RequestEndTime; changing any of these in request mode clears
 * the request list rather than querying again.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    public class SearchOrderListViewModel : OrderListViewModel
    {
        /// <summary>
        /// Setting SearchTime inside InitDicSearchTime runs OnSearchTimeChanged, which only touches
        /// RequestOrderList in request mode, and the mode starts as false.
        /// </summary>
        public SearchOrderListViewModel(ViewController viewController)
            : base(viewController)
        {
            CreateOrderCommand = new ActionCommand(OnCreateOrder);
            InitRequestOrderMode(viewController);
            InitDicSearchTime();
        }

        public int PageSize
        {
            get { return pageSize; }
            set
            {
                pageSize = value;
                RaiseNotifyPropertyChanged("PageSize");
            }
        }

        private Dictionary<string, DateTime> dicSearchTime;
        /// <summary>
        /// Each preset value is the last second of today (today at midnight, plus one day, minus
        /// one second) moved back one, two or four years. SearchTime starts at the one-year preset.
        /// The dictionary goes straight into the field, so no DicSearchTime notification is raised
        /// here.
        /// </summary>
        private void InitDicSearchTime()
        {
            Dictionary<string, DateTime> dic = new Dictionary<string, DateTime>();
            var time = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            dic.Add("一年内", time.AddYears(-1));
            dic.Add("两年内", time.AddYears(-2));
            dic.Add("四年内", time.AddYears(-4));
            this.dicSearchTime = dic;
            SearchTime = DicSearchTime["一年内"];
        }

        public Dictionary<string, DateTime> DicSearchTime
        {
            get { return dicSearchTime; }
            set
            {
                dicSearchTime = value;
                RaiseNotifyPropertyChanged("DicSearchTime");
            }
        }

        private DateTime searchTime;

        /// <summary>
        /// Unchanged values are skipped, so picking the current preset again neither notifies nor
        /// clears. The deposit list is not queried again here; the next Search picks up the new
        /// start.
        /// </summary>
        public DateTime SearchTime
        {
            get { return searchTime; }
            set
            {
                if (searchTime == value)
                    return;

                searchTime = value;
                RaiseNotifyPropertyChanged("SearchTime");
                OnSearchTimeChanged();
            }
        }

        private int pageSize = 40;
        private int pageIndex;

        public int PageIndex
        {
            get { return pageIndex; }
            set
            {
                pageIndex = value;
                RaiseNotifyPropertyChanged("PageIndex");
            }
        }

        /// <summary>
        /// Keyword of the last successful first-page deposit search, which later pages and
        /// refreshes reuse; it stays null until such a search succeeds.
        /// </summary>
        internal string LastKeyword { get; private set; }

        /// <summary>
        /// Queries one page of deposit orders from SearchTime onward. It returns silently when the
        /// service reports failure, discarding its message, or when the service yields null. On
        /// page 0 the keyword is remembered and InitOrders is told this is a first page. Any
        /// exception is logged with the keyword and swallowed, so callers get no signal of success
        /// or failure.
        /// </summary>
        public void Search(string keyword, int pageSize, int pageindex)
        {
            try
            {
                IBeverageDepositOrderService service = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
                IEnumerable<BeverageDepositOrder> orders;
                string msg;
                var startTime = GetSearchStartTime();
                if (!service.QueryBeverageDepositOrderDetails(pageindex, pageSize, keyword, startTime, out orders, out msg))
                    return;
                if (orders == null)
                    return;

                if (pageindex == 0)
                    LastKeyword = keyword;

                InitOrders(orders, pageindex == 0, this);
            }
            catch (Exception ex)
            {
                InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync(string.Format("查询酒水寄存单失败！Keyword:{0}", keyword), ex);
            }
        }

        private DateTime GetSearchStartTime()
        {
            DateTime startTime = SearchTime;
            return startTime;
        }

        public IViewCommand CreateOrderCommand { get; private set; }

        bool isRequestOrderMode;
        /// <summary>
        /// Changing the mode only raises notifications; it neither searches nor clears either list.
        /// </summary>
        public bool IsRequestOrderMode
        {
            get { return isRequestOrderMode; }
            private set
            {
                isRequestOrderMode = value;
                RaiseNotifyPropertyChanged("IsRequestOrderMode");
                RaiseNotifyPropertyChanged("IsDepositOrderMode");
                RaiseNotifyPropertyChanged("DepositOrdersVisibility");
                RaiseNotifyPropertyChanged("RequestOrdersVisibility");
                RaiseNotifyPropertyChanged("SearchTimeVisibility");
                RaiseNotifyPropertyChanged("RequestStatusVisibility");
                RaiseNotifyPropertyChanged("DepositSearchPanelVisibility");
                RaiseNotifyPropertyChanged("RequestSearchPanelVisibility");
                RaiseNotifyPropertyChanged("CreateOrderVisibility");
                RaiseNotifyPropertyChanged("CreateOrderText");
            }
        }

        public bool IsDepositOrderMode { get { return !IsRequestOrderMode; } }

        /// <summary>
        /// Depends on Orders as well as on the mode, which is why OnOrdersChanged re-raises this
        /// property.
        /// </summary>
        public Visibility DepositOrdersVisibility
        {
            get { return (IsDepositOrderMode && Orders != null) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility RequestOrdersVisibility
        {
            get { return IsRequestOrderMode ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility SearchTimeVisibility
        {
            get { return Visibility.Visible; }
        }

        public Visibility RequestStatusVisibility
        {
            get { return IsRequestOrderMode ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility DepositSearchPanelVisibility
        {
            get { return IsDepositOrderMode ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility RequestSearchPanelVisibility
        {
            get { return IsRequestOrderMode ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility CreateOrderVisibility
        {
            get { return Visibility.Visible; }
        }

        public string CreateOrderText
        {
            get { return IsRequestOrderMode ? "申请酒水寄存" : "新增存酒"; }
        }

        public RequestOrderListViewModel RequestOrderList { get; private set; }

        public IViewCommand ShowDepositOrdersCommand { get; private set; }
        public IViewCommand ShowRequestOrdersCommand { get; private set; }

        DateTime requestStartTime;
        public DateTime RequestStartTime
        {
            get { return requestStartTime; }
            set
            {
                // The equality check compares the raw value before it is cut to its date, so a
                // value with a time part gets past the check even when its date is unchanged. In
                // request mode, a change clears the list instead of searching again.
                if (requestStartTime == value) return;
                requestStartTime = value.Date;
                RaiseNotifyPropertyChanged("RequestStartTime");
                if (IsRequestOrderMode)
                    RequestOrderList.Clear();
            }
        }

        DateTime requestEndTime;
        public DateTime RequestEndTime
        {
            get { return requestEndTime; }
            set
            {
                if (requestEndTime == value) return;
                requestEndTime = value.Date;
                RaiseNotifyPropertyChanged("RequestEndTime");
                if (IsRequestOrderMode)
                    RequestOrderList.Clear();
            }
        }

        /// <summary>
        /// The default range is written into the fields directly, so no change notifications or
        /// list clears happen during construction.
        /// </summary>
        private void InitRequestOrderMode(ViewController viewController)
        {
            ShowDepositOrdersCommand = new ActionCommand(ShowDepositOrders);
            ShowRequestOrdersCommand = new ActionCommand(ShowRequestOrders);
            RequestOrderList = new RequestOrderListViewModel(viewController);

            var range = BeverageDepositRequestOrderSearchDateRangePolicy.CreateDefaultRange(DateTime.Today);
            requestStartTime = range.StartTime;
            requestEndTime = range.EndTime;
        }

        /// <summary>
        /// After a successful create in either mode, reloads the first page of that mode with its
        /// last keyword so the new order can show up.
        /// </summary>
        private void OnCreateOrder(object obj)
        {
            bool success = IsRequestOrderMode ? viewController.OpenCreateRequestOrder() : viewController.OnCreateOrder();
            if (success)
                SearchCurrentMode(IsRequestOrderMode ? RequestOrderList.LastKeyword : LastKeyword);
        }

        private void OnSearchTimeChanged()
        {
            if (IsRequestOrderMode)
                RequestOrderList.Clear();
        }

        public void SearchCurrentMode(string keyword)
        {
            if (IsRequestOrderMode)
            {
                RequestOrderList.PageIndex = 0;
                RequestOrderList.Search(keyword, RequestOrderList.PageSize, 0, GetRequestSearchStartTime(), GetRequestSearchEndTime());
                return;
            }

            PageIndex = 0;
            Search(keyword, PageSize, 0);
        }

        /// <summary>
        /// Page indexes are advanced before the query and are not rolled back if the query returns
        /// nothing or fails; after page 0, the next call asks for page 1. In request mode nothing
        /// happens until a list exists.
        /// </summary>
        public void SearchNextPage()
        {
            if (IsRequestOrderMode)
            {
                if (RequestOrderList.Orders == null)
                    return;

                RequestOrderList.PageIndex++;
                RequestOrderList.Search(RequestOrderList.LastKeyword, RequestOrderList.PageSize, RequestOrderList.PageIndex, GetRequestSearchStartTime(), GetRequestSearchEndTime());
                return;
            }

            PageIndex++;
            Search(LastKeyword, PageSize, PageIndex);
        }

        public void ClearCurrentMode()
        {
            if (IsRequestOrderMode)
            {
                RequestOrderList.Clear();
                return;
            }

            Orders = null;
            PageIndex = 0;
        }

        /// <summary>
        /// Reloads page 0 of both lists whatever the mode, each with its own last keyword.
        /// </summary>
        public void RefreshAllModes()
        {
            PageIndex = 0;
            Search(LastKeyword, PageSize, PageIndex);
            RequestOrderList.PageIndex = 0;
            RequestOrderList.Search(RequestOrderList.LastKeyword, RequestOrderList.PageSize, RequestOrderList.PageIndex, GetRequestSearchStartTime(), GetRequestSearchEndTime());
        }

        public bool TryValidateRequestSearchDateRange(out string errorMessage)
        {
            return BeverageDepositRequestOrderSearchDateRangePolicy.TryValidate(RequestStartTime, RequestEndTime, out errorMessage);
        }

        private DateTime GetRequestSearchStartTime()
        {
            return RequestStartTime.Date;
        }

        /// <summary>
        /// Adds one day to the end date at midnight, so an end date of day D gives midnight at the
        /// start of D+1 and times during day D fall before that bound.
        /// </summary>
        private DateTime GetRequestSearchEndTime()
        {
            return RequestEndTime.Date.AddDays(1);
        }

        private void ShowDepositOrders()
        {
            IsRequestOrderMode = false;
        }

        /// <summary>
        /// Gives Orders an empty collection when none exists. DepositOrdersVisibility needs a
        /// non-null Orders, so switching back to deposit mode shows the deposit list even before
        /// any search.
        /// </summary>
        private void ShowRequestOrders()
        {
            IsRequestOrderMode = true;
            Orders = Orders ?? new ObservableCollection<BeverageDepositOrderViewModel>();
        }

        protected override void OnOrdersChanged()
        {
            RaiseNotifyPropertyChanged("DepositOrdersVisibility");
        }
    }
}
