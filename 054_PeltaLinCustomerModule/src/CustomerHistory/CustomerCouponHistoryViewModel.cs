/*
 * Supplies view models for a customer's coupon history: one wraps each coupon record for display,
 * and the other runs paged queries and holds the resulting list. Search resets paging, saves the
 * current keyword and date range into private fields, and replaces CouponLogs with the first page.
 * SearchNext reuses those saved filters to fetch the following page and appends it, numbering rows
 * after the ones already shown. IsLast, _currentPage and _isLoadingNext are the state shared
 * between the two calls, so Search must run before SearchNext has any filters to reuse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Events;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// Read-only display wrapper over one coupon record, plus a row number assigned by the list
    /// that owns it.
    /// </summary>
    public class CustomerCouponDetailViewModel : PeltaLin.Core.Bindable
    {
        /// <summary>
        /// 1-based row position in the history list, set by Search or SearchNext rather than taken
        /// from the coupon.
        /// </summary>
        private int no;
        public PeltaLin.Domain.Objects.CustomerPromotionCouponCodeVO Coupon { get; set; }

        public int No
        {
            get
            {
                return this.no;
            }
            set
            {
                this.no = value;
                base.RaiseNotifyPropertyChanged("No");
            }
        }

        public CustomerCouponDetailViewModel(PeltaLin.Domain.Objects.CustomerPromotionCouponCodeVO coupon)
        {
            this.Coupon = coupon;
        }
        public string Name
        {
            get
            {
                return this.Coupon.couponName;
            }
        }

        public string Code
        {
            get
            {
                return this.Coupon.code;
            }
        }

        public string UseStoreName
        {
            get
            {
                return this.Coupon.useCompany;
            }
        }

        /// <summary>
        /// Every wrapped record counts as a single coupon, so this is fixed at one.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return decimal.One;
            }
        }

        public string CouponTypeName
        {
            get
            {
                return this.Coupon.couponTypeName;
            }
        }

        /// <summary>
        /// Null when the coupon has no used time, so an unused coupon shows an empty date instead
        /// of a default one.
        /// </summary>
        public string UsedDate
        {
            get
            {
                if (!this.Coupon.usedDateTime.HasValue)
                {
                    return null;
                }
                return this.Coupon.usedDateTime.Value.ToString("yyyy/MM/dd");
            }
        }

        public string OrderNo
        {
            get
            {
                return this.Coupon.usedByTicketSn;
            }
        }

        /// <summary>
        /// The checks run in priority order: a used time wins over a Returned state, and both win
        /// over expiry. A coupon with no end date never counts as expired, because comparing a null
        /// date with Now yields false.
        /// </summary>
        public string State
        {
            get
            { 
                if (this.Coupon.usedDateTime != null)
                {
                    return LocalizeExtensions.Localize("已使用", "PeltaLin.CustomerModule");
                }
                else if (this.Coupon.state == PeltaLin.Domain.Objects.CouponState.Returned)
                {
                    return LocalizeExtensions.Localize("已退货", "PeltaLin.CustomerModule");
                }
                else if (this.Coupon.couponEndDate < System.DateTime.Now)
                {
                    return LocalizeExtensions.Localize("已过期", "PeltaLin.CustomerModule");
                }
                return LocalizeExtensions.Localize("未使用", "PeltaLin.CustomerModule");
            }
        }

        /// <summary>
        /// Either missing bound becomes an empty string, so a coupon with no start date still
        /// renders as " ~ " followed by the end date.
        /// </summary>
        public string Validity
        {
            get
            {
                var startTime = Coupon.couponStartDate.HasValue ? Coupon.couponStartDate.Value.ToString("yyyy-MM-dd") : "";
                var endTime = Coupon.couponEndDate.HasValue ? Coupon.couponEndDate.Value.ToString("yyyy-MM-dd") : "";
                return startTime+" ~ "+ endTime;
            }
        }

        public string UsedTime
        {
            get
            {
                if (!this.Coupon.usedDateTime.HasValue)
                {
                    return null;
                }
                return this.Coupon.usedDateTime.Value.ToString("yyyy-MM-dd HH:mm");
            }
        }

        public string Description
        {
            get
            {
                return this.Coupon.couponDescription;
            }
        }

        /// <summary>
        /// Each read builds a new command. It does nothing unless the coupon has an order number;
        /// otherwise it raises a ticket-module event asking for a ticket search by that number and
        /// the using user's id.
        /// </summary>
        public IViewCommand ViewTicketCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand(delegate (object obj)
                {
                    if (!string.IsNullOrEmpty(this.OrderNo))
                    {
                        TicketModuleArgs eventData = new TicketModuleArgs();
                        eventData.SearchKeyword = this.OrderNo;
                        eventData.SearchTicketUserId = this.Coupon.usedByUserId;
                        eventData.ticketOperateEnum = TicketOperateEnum.SearchTicket;
                        new TicketModuleEvent().RaiseEvent(eventData);
                    }
                });
            }
        }
    }
    /// <summary>
    /// Holds the coupon list for the current customer and loads it page by page through
    /// ICustomerServices.
    /// </summary>
    public class CustomerCouponHistoryViewModel : PeltaLin.Core.Bindable
    {
        /// <summary>
        /// Owner for the message boxes and the loading window; if it is not set, dialogs open
        /// without an owner window.
        /// </summary>
        public System.Windows.Window window
        {
            get;
            set;
        }
        private bool _isLast;
        /// <summary>
        /// 代表已经加载了该日期范围内的所有交易记录，无需再次从服务端加载
        /// </summary>
        public bool IsLast
        {
            get { return _isLast; }
            set { _isLast = value; RaiseNotifyPropertyChanged("IsLast"); }
        }
        /// <summary>
        /// The filters used by the last Search are saved here so SearchNext keeps paging the same
        /// result set even if the user edits the key or dates afterwards.
        /// </summary>
        private DateTime _searchStartTime;
        private DateTime _searchEndTime;
        private string _searchKeyword;
        private bool _isLoadingNext;
        /// <summary>
        /// Next page to request, starting at 1. Search resets it to 1 and then raises it to 2 after
        /// loading the first page.
        /// </summary>
        private long _currentPage = 1;
        private int _pageSize = 20;

        public CustomerCouponHistoryViewModel()
        {
            this.StartDateTime = DateTime.Now;
            this.EndDateTime = DateTime.Now;
        }
        private string searchKey;
        public string SearchKey
        {
            get
            {
                return this.searchKey;
            }
            set
            {
                this.searchKey = value;
                base.RaiseNotifyPropertyChanged("SearchKey");
            }
        }
        /// <summary>
        /// The getter keeps the date inside the window from one year ago to today, whatever was
        /// stored. A stored date two years back reads as the date one year ago, and a future date
        /// reads as today.
        /// </summary>
        private DateTime? startDateTime;
        public DateTime? StartDateTime
        {
            get
            {
                if (startDateTime.HasValue)
                {
                    var val = startDateTime.Value.Date;
                    if (DateTime.Now.AddYears(-1).Date > val)
                    {
                        return DateTime.Now.AddYears(-1).Date;
                    }
                    if (val > DateTime.Now.Date)
                    {
                        return DateTime.Now.Date;
                    }
                    return val;
                }
                return startDateTime;
            }
            set
            {
                // Clamping is delegated to CashierQueryRangeLimit. If that changes the value, a
                // reminder reports the allowed month limit, and the clamped value is stored.
                var clamped = value.HasValue ? CashierQueryRangeLimit.Clamp(value.Value) : (DateTime?)null;
                if (clamped != value)
                {
                    MessageBox.Show(System.Windows.Window.GetWindow(this.window), string.Format(LocalizeExtensions.Localize("仅可查询{0}个月内的数据！", "PeltaLin.CustomerModule"), CashierQueryRangeLimit.GetLimitMonths().GetValueOrDefault()), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"), MessageBoxButton.OK);
                }
                startDateTime = clamped;
                this.RaiseNotifyPropertyChanged("StartDateTime");
            }
        }
        private DateTime? endDateTime;
        /// <summary>
        /// Unlike StartDateTime, the setter stores the value as given; only the getter limits it to
        /// the past year and today.
        /// </summary>
        public DateTime? EndDateTime
        {
            get
            {
                if (endDateTime.HasValue)
                {
                    var val = endDateTime.Value.Date;
                    if (DateTime.Now.AddYears(-1).Date > val)
                    {
                        return DateTime.Now.AddYears(-1).Date;
                    }
                    if (val > DateTime.Now.Date)
                    {
                        return DateTime.Now.Date;
                    }
                    return val;
                }
                return endDateTime;
            }
            set
            {
                this.endDateTime = value;
                this.RaiseNotifyPropertyChanged("EndDateTime");
            }
        }
        private ObservableCollection<CustomerCouponDetailViewModel> couponLogs;
        public ObservableCollection<CustomerCouponDetailViewModel> CouponLogs
        {
            get
            {
                return this.couponLogs;
            }
            set
            {
                this.couponLogs = value;
                base.RaiseNotifyPropertyChanged("CouponLogs");
            }
        }

        /// <summary>
        /// Switching this on for the first time, while no list has been loaded, starts the initial
        /// query. Later toggles keep the existing list.
        /// </summary>
        private bool isCoupon;
        public bool IsCoupon
        {
            get
            {
                return isCoupon;
            }
            set
            {
                isCoupon = value;
                RaiseNotifyPropertyChanged("IsCoupon");
                // The null check stops every later toggle from querying the server again.
                if (isCoupon && CouponLogs == null)
                {
                    Search(false);
                }
            }
        }

        /// <summary>
        /// True while SearchNext is fetching, so callers can avoid asking for another page at the
        /// same time.
        /// </summary>
        public bool IsLoadingNext => _isLoadingNext;

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The start is compared with the last second of the end day, so equal dates
                    // pass. A start on the 10th with an end on the 9th is rejected.
                    if (this.StartDateTime != null && this.EndDateTime != null && this.StartDateTime > Convert.ToDateTime(((DateTime)this.EndDateTime).ToString("yyyy-MM-dd 23:59:59")))
                    {
                        MessageBox.Show(System.Windows.Window.GetWindow(this.window), LocalizeExtensions.Localize("开始日期大于结束日期,请重新选择!", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"), MessageBoxButton.OK);
                    }
                    else
                    {
                        Search(true);
                    }
                });
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void Search(bool isRefresh = false)
        {
            // With no current customer, nothing is queried and the list stays as it is.
            if (CustomerHistoryViewModel.Current.CurrentCustomer == null) return;
            var msg = string.Empty;
            IMessageController controller = PeltaLin.Core.InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            controller.SetOwner(this.window);
            // The query runs inside the controller's loading window; the lambda's true or false
            // return value becomes isLoading.
            var isLoading = controller.LoadingWindow(LocalizeExtensions.Localize("系统正在查询会员用券记录，请稍后...", "PeltaLin.CustomerModule"), () =>
            {
                // Paging restarts on every new search, so the next SearchNext asks for page 2 of
                // these results.
                this._currentPage = 1;
                this.IsLast = false;
                var iProvider = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ICustomerServices>(false);
                int total;
                int totalUseCount;
                // The dates are widened to whole days: the start to midnight and the end to the
                // last second of its day.
                var queryModel = new QueryCustomerCouponCodePageRequestModel
                {
                    searchStr = searchKey,
                    customerUid = CustomerHistoryViewModel.Current.CurrentCustomer.UId,
                    currentPage = (int)_currentPage,
                    pageSize = _pageSize,
                    usedStartDateTime = StartDateTime == null ? (DateTime?)null : Convert.ToDateTime(StartDateTime.Value.ToString("yyyy-MM-dd 00:00:00")),
                    usedEndDateTime = EndDateTime == null ? (DateTime?)null : Convert.ToDateTime(EndDateTime.Value.ToString("yyyy-MM-dd 23:59:59"))
                };
                // A missing bound is stored as DateTime.MinValue or DateTime.MaxValue, and
                // SearchNext turns these back into null.
                _searchStartTime = queryModel.usedStartDateTime ?? DateTime.MinValue;
                _searchKeyword = queryModel.searchStr;
                _searchEndTime = queryModel.usedEndDateTime ?? DateTime.MaxValue;
                var list = iProvider.QueryCustomerCouponCodePage(queryModel, out total, out totalUseCount, out msg);
                // A null list leaves the current CouponLogs in place and lets the alert below show
                // any message from the service.
                if (list == null)
                    return false;
                var itemList = list.Select(x => new CustomerCouponDetailViewModel(x)).ToList();
                // Rows are numbered from 1 in server order.
                for (int j = 0; j < itemList.Count; j++)
                {
                    itemList[j].No = j + 1;
                }
                // The whole collection is replaced, not cleared, so bindings receive one
                // CouponLogs change.
                this.CouponLogs = new ObservableCollection<CustomerCouponDetailViewModel>(itemList);
                // 记录已经加载到最后边了
                if (list.Count() < this._pageSize)
                {
                    this.IsLast = true;
                }
                this._currentPage++;
                return true;
            });
            // The alert appears only when the load did not return true and the service gave a
            // message.
            if ((isLoading != true) && !string.IsNullOrEmpty(msg))
            {
                controller.Alert(msg);
            }
        }

        /// <summary>
        /// 加载下一页
        /// </summary>
        public void SearchNext()
        {
            // Skips the request when everything is already loaded, a page fetch is still running,
            // or no customer is selected.
            if (this.IsLast || this._isLoadingNext || CustomerHistoryViewModel.Current.CurrentCustomer == null)
                return;
            // Set before the loading window and cleared in the finally block, so an exception
            // cannot leave later page requests blocked.
            _isLoadingNext = true;
            var msg = string.Empty;
            IMessageController controller = PeltaLin.Core.InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            controller.SetOwner(this.window);
            bool? isLoading = null;
            try
            {
                isLoading = controller.LoadingWindow(LocalizeExtensions.Localize("正在查询会员用券记录，请稍后...", "PeltaLin.CustomerModule"), () =>
                {
                    try
                    {
                        var iProvider = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ICustomerServices>(false);
                        int total;
                        int totalUseCount;
                        // Built from the saved filters, not from the live SearchKey and date
                        // properties.
                        var queryModel = new QueryCustomerCouponCodePageRequestModel
                        {
                            searchStr = _searchKeyword,
                            customerUid = CustomerHistoryViewModel.Current.CurrentCustomer.UId,
                            currentPage = (int)_currentPage,
                            pageSize = _pageSize,
                            usedStartDateTime = _searchStartTime != DateTime.MinValue ? _searchStartTime : (DateTime?)null,
                            usedEndDateTime = _searchEndTime != DateTime.MaxValue ? _searchEndTime : (DateTime?)null
                        };
                        var list = iProvider.QueryCustomerCouponCodePage(queryModel, out total, out totalUseCount, out msg);
                        if (list == null)
                            return false;

                        // The result is turned into a list once so that Any, Select and Count do
                        // not enumerate the source again.
                        var ienumerableTicketList = list as IList<CustomerPromotionCouponCodeVO> ?? list.ToList();
                        if (ienumerableTicketList.Any())
                        {
                            var newItems = ienumerableTicketList.Select(x => new CustomerCouponDetailViewModel(x)).ToList();
                            // Appending is queued on the UI dispatcher at ContextIdle and runs
                            // later. IsLast and _currentPage below are therefore updated before
                            // the new rows appear.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                            {
                                try
                                {
                                    if (CouponLogs == null)
                                        CouponLogs = new ObservableCollection<CustomerCouponDetailViewModel>();
                                    // Numbering continues from the current count: with 20 rows
                                    // shown and 20 new ones, the new rows become 21 to 40.
                                    int i = CouponLogs.Count;
                                    foreach (var newItem in newItems)
                                    {
                                        newItem.No = ++i;
                                        CouponLogs.Add(newItem);
                                    }
                                }
                                catch (ArgumentException)
                                {
                                    // If adding to the existing collection throws
                                    // ArgumentException, the old and new rows are copied into a
                                    // new collection, renumbered from 1 and assigned as a whole.
                                    var allItems = new List<CustomerCouponDetailViewModel>();
                                    if (CouponLogs != null && CouponLogs.Any())
                                        allItems.AddRange(CouponLogs);
                                    allItems.AddRange(newItems);
                                    for (int k = 0; k < allItems.Count; k++)
                                    {
                                        allItems[k].No = k + 1;
                                    }
                                    CouponLogs = new ObservableCollection<CustomerCouponDetailViewModel>(allItems);
                                }
                            }));

                            // Same short-page rule as Search: fewer rows than _pageSize marks the
                            // end of the data.
                            if (ienumerableTicketList.Count < _pageSize)
                            {
                                this.IsLast = true;
                            }
                            this._currentPage++;
                        }
                        else
                        {
                            // 记录已经加载到最后边了
                            this.IsLast = true;
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // A message already set by the service takes priority over the exception
                        // text.
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = ex.Message;
                        }
                        return false;
                    }
                });
            }
            finally
            {
                _isLoadingNext = false;
            }
            // As in Search, the alert appears only when the load did not return true and a message
            // exists.
            if ((isLoading != true) && !string.IsNullOrEmpty(msg))
            {
                controller.Alert(msg);
            }
        }
    }
}
