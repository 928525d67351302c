/*
 * Backs a customer's ticket-history screen. It queries the current customer's tickets through
 * ICustomerServices, turns each one into a numbered CustomerTicketViewModel row, and fills detail
 * fields (items, payments, cashier, guiders, amount summary) for a chosen ticket, which the print
 * command can then send out. The supermarket edition makes one query with three tries and a
 * once-per-day lockout kept in system settings. Other editions page through results, with
 * _currPostBackParameter carrying the paging cursor from one request to the next. Dialogs and the
 * loading window are owned by the window property.
 */
using Newtonsoft.Json;
using PeltaLin.ApplicationServices;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Device;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;
using PosTouch;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

using PostBackParameter = PeltaLin.Domain.Objects.PostBackParameter;
using QueryCustomerHistoryTicketSimpleDetailsRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsRequestModel;
using QueryCustomerHistoryTicketSimpleDetailsResponeModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsResponeModel;
using QueryCustomerHistoryTicketRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketRequestModel;
namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// 客户历史订单 VM
    /// </summary>
    public class CustomerTicketHistoryViewModel : PeltaLin.Core.Bindable
    {
        #region 子视窗
        /// <summary>
        /// 视窗
        /// </summary> 
        public Window window { get; set; }

        /// <summary>
        /// 视窗
        /// </summary> 
        public Window windowHistory { get; set; }
        #endregion

        #region field
        /// <summary>
        /// Paging cursor returned by the last paged query. Null means the next request is a fresh
        /// first page, and queryNextTicketDataHistory treats it as having no further page. It
        /// starts as an empty instance rather than null.
        /// </summary>
        private PostBackParameter _currPostBackParameter = new PostBackParameter();
        private long storeId;
        private string searchNo;
        private TicketAddRequestModel.Ticket currentTicket;
        /// <summary>
        /// Store id to display name. Key 0 is the all-stores entry; the other keys are brother-user
        /// ids mapped to their company name.
        /// </summary>
        private Dictionary<long, string> storesDic;
        private string cashierName;
        private string guidersNames;
        private ObservableCollection<CustomerTicketItemViewModel> currentTicketItems;
        /// <summary>
        /// Backing field for IsTicket; setting it to true can start a search (see the property).
        /// </summary>
        private bool isTicket;
        private string ticketAmountDetail;
        private string paymentDetail;
        private bool isNextconsumptionreminder;
        private ObservableCollection<CustomerTicketViewModel> ticketListModels;
        private string productName;
        private bool isQueryAllStoreConsume;
        /// <summary>
        /// Raw stored start value; the StartDateTime getter clamps it on every read.
        /// </summary>
        private DateTime startDateTime;
        /// <summary>
        /// Raw stored end value; the EndDateTime getter clamps it and strips the time on every
        /// read.
        /// </summary>
        private DateTime endDateTime;
        #endregion

        #region ctor
        /// <summary>
        /// Default range is seven calendar days, today minus six through now. InitStores runs
        /// before any query because row conversion looks up store names in StoresDic. Only the
        /// supermarket edition queries during construction; other editions wait for SearchCommand
        /// or IsTicket.
        /// </summary>
        public CustomerTicketHistoryViewModel()
        {
            // Goes through the StartDateTime setter, so CashierQueryRangeLimit.Clamp and its
            // message also apply to this default. For example, on the 10th this asks for the 4th
            // at 00:00.
            StartDateTime = DateTime.Today.AddDays(-6);
            EndDateTime = DateTime.Now;
            InitStores();
            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket)
            {
                // Supermarket rows load right away. This runs the daily-lockout check and may show
                // dialogs during construction.
                requestTicketDataHistory();
            }
            // The pet edition starts with the next-consumption-reminder filter on; every other
            // edition starts with it off.
            IsNextconsumptionreminder = PosClientContext.IndustryVersion == IndustryVersion.Pet;
        }

        /// <summary>
        /// 初始化门店列表
        /// </summary>
        private void InitStores()
        {
            // Rebuilt from scratch, so repeated calls do not pile up entries. Key 0 is reserved
            // for all stores, and requestTicketDataHistory sends no store filter when StoreId is
            // 0.
            StoresDic = new Dictionary<long, string>() {
                 { 0, LocalizeExtensions.Localize("全部门店", "PeltaLin.CustomerModule") }
            };
            // A null or empty result leaves only the all-stores entry. Dictionary.Add throws on a
            // duplicate key, so a brother user with Id 0, or two users sharing an Id, would throw
            // out of the constructor.
            var stores = ObjectsContainer.GetObject<IBrotherUserServices>().QueryAllBrotherUsers()?.ToList();
            if (stores != null && stores.Count > 0)
            {
                foreach (var item in stores)
                {
                    StoresDic.Add(item.Id, item.Company);
                }
            }
            // Selects the all-stores entry.
            StoreId = 0;
        }

        #endregion

        #region public method
        /// <summary>
        /// Computed on every read and never raises a change notification, because the edition is
        /// fixed for the session.
        /// </summary>
        public bool IsIndustryVersionPet => PosClientContext.IndustryVersion == IndustryVersion.Pet;

        #endregion
        #region public property
        /// <summary>
        /// 门店Id
        /// </summary>
        public long StoreId
        {
            // Only stored and announced here; the next supermarket search reads it, and 0 means no
            // store filter.
            get
            {
                return storeId;
            }
            set
            {
                storeId = value;
                RaiseNotifyPropertyChanged("StoreId");
            }
        }

        /// <summary>
        /// 小票编号
        /// </summary>
        public string SearchNo
        {
            get
            {
                return searchNo;
            }
            // Read by requestTicketDataHistory: a value containing "#" is sent as a table card
            // number, and any other value as a ticket serial.
            set
            {
                searchNo = value;
                RaiseNotifyPropertyChanged("SearchNo");
            }
        }
        /// <summary>
        /// Reads the system setting on each get. The CurrentTicket setter raises this property's
        /// notification so that bindings read it again when the selection changes.
        /// </summary>
        public bool IsProductForTotalAmount
        {
            get
            {
                // True when the IsProductForTotalAmount setting matches "1".
                return ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.IsProductForTotalAmount, "1", "1");
            }
        }
        /// <summary>
        /// 是否显示商品属性5列
        /// </summary>
        public bool IsShowAttribute5
        {
            get
            {
                // Apparel edition only; computed on each read.
                return (PosClientContext.IndustryVersion == IndustryVersion.Apparel);
            }
        }

        #endregion

        #region private method
        /// <summary>
        /// 宠物模式会员史查询
        /// </summary>
        private void requestTicketDataHistoryForPet()
        {
            // First page of the paged (non-supermarket) query. Any exception, including a null
            // current customer, is logged and no message is shown.
            try
            {
                // A null cursor marks this as a first request, so GetCustomerTicketHistory
                // replaces the list instead of appending to it.
                _currPostBackParameter = null;
                QueryCustomerHistoryTicketRequestModel requestModel = new QueryCustomerHistoryTicketRequestModel();
                requestModel.startTime = StartDateTime;
                // EndDateTime always reads as a midnight date, so adding one day makes the whole
                // end day count. For example, an end date of the 10th is sent as the 11th at
                // 00:00.
                requestModel.endTime = EndDateTime.AddDays(1);
                requestModel.customerUid = CustomerHistoryViewModel.Current.CurrentCustomer.UId;
                // Sends 0 when IsQueryAllStoreConsume is true and 1 when it is false.
                requestModel.queryAllStoreConsume = IsQueryAllStoreConsume ? 0 : 1;
                requestModel.postBackParameter = _currPostBackParameter;
                requestModel.productName = ProductName;
                // The reminder filter is sent as an int flag: 1 when on, 0 when off.
                requestModel.queryFromTicketnextconsumptionreminder = IsNextconsumptionreminder ? 1 : 0;
                //调用接口 获取交易单据
                GetCustomerTicketHistory(requestModel);
            }
            catch (Exception ex)
            {
                // Failures are only written to the log; the list stays as it was.
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("查询会员历史单据出错:{0}"), ex.ToString());
            }
        }

        /// <summary>
        /// 宠物模式会员分页查询下一页
        /// </summary>
        public void queryNextTicketDataHistory()
        {
            try
            {
                // No cursor means there is nothing to continue. This covers the case where the
                // last response had no cursor, and any time after a supermarket query, which sets
                // the cursor to null and never fills it again.
                if (_currPostBackParameter == null)
                    return;
                QueryCustomerHistoryTicketRequestModel requestModel = new QueryCustomerHistoryTicketRequestModel();
                requestModel.startTime = StartDateTime;
                requestModel.endTime = EndDateTime.AddDays(1);
                requestModel.customerUid = CustomerHistoryViewModel.Current.CurrentCustomer.UId;
                requestModel.queryAllStoreConsume = IsQueryAllStoreConsume ? 0 : 1;
                requestModel.postBackParameter = _currPostBackParameter;
                requestModel.productName = ProductName;
                requestModel.queryFromTicketnextconsumptionreminder = IsNextconsumptionreminder ? 1 : 0;

                //调用接口 获取交易单据
                GetCustomerTicketHistory(requestModel);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("查询会员历史单据出错:{0}"), ex.ToString());
            }
        }

        /// <summary>
        /// Runs the service call inside a loading window. The lambda writes msg,
        /// _currPostBackParameter and allModels through closure, and they are read after
        /// LoadingWindow returns. A first page replaces TicketListModels; a later page is appended
        /// to it.
        /// </summary>
        private void GetCustomerTicketHistory(QueryCustomerHistoryTicketRequestModel requestModel)
        {
            var msg = "";
            // Worked out from the request, not from the field, because the lambda below overwrites
            // _currPostBackParameter with the cursor from the response.
            var isFirstRequest = requestModel.postBackParameter == null;
            var allModels = new List<CustomerTicketViewModel>();
            var loadingWindow = InstanceFactory.Current.GetInstance<IMessageController>();
            loadingWindow.SetOwner(window);
            var result = loadingWindow
                .LoadingWindow(LocalizeExtensions.Localize("正在查询历史单据，请稍后...", "PeltaLin.CustomerModule"),
                () =>
                {
                    var service = ObjectsContainer.GetObject<ICustomerServices>();
                    //单据列表查询
                    var resultVM = service.GetCustomerTicketHistory(requestModel, out msg);

                    //列表模型赋值
                    List<TicketAddRequestModel.Ticket> tickets = resultVM?.result;
                    //分页参数
                    _currPostBackParameter = resultVM?.postBackParameter;
                    if (tickets != null)
                    {
                        // The converter numbers rows after the current list's count; see the
                        // renumbering below for first pages.
                        ConvertToCustomerTicketViewModel(tickets, out allModels);
                    }
                    // Success is judged only by an empty msg. A null response with no message
                    // still counts as success and gives zero rows.
                    return string.IsNullOrEmpty(msg);
                });
            if (result != true)
            {
                // On failure the shown list is left unchanged, but the cursor has already been
                // updated inside the lambda.
                MessageBox.Show(Window.GetWindow(window), msg, LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                return;
            }
            if (isFirstRequest)
            {
                #region 设置一些信息
                // The converter numbered these after the old list's count, so a first page must
                // restart at 1. For example, with 20 old rows a new 10-row page arrives numbered
                // 21–30 and is renumbered 1–10.
                var no = 0;
                foreach (var model in allModels)
                {
                    model.No = ++no;
                }
                #endregion

                TicketListModels = new ObservableCollection<CustomerTicketViewModel>(allModels);
            }
            else
            {
                // An empty later page adds nothing. New rows keep the converter's numbering, which
                // continues from the existing count: 20 rows already shown means new rows 21, 22
                // and so on.
                if (allModels.Any())
                {
                    // The list can be null if paging runs before any first page was shown.
                    if (TicketListModels == null)
                        TicketListModels = new ObservableCollection<CustomerTicketViewModel>();

                    foreach (var model in allModels)
                    {
                        TicketListModels.Add(model);
                    }
                }
            }
        }

        /// <summary>
        /// Supermarket query: one unpaged request filtered by date range, store and ticket or table
        /// number. It makes up to three tries, and if all three fail it blocks further queries for
        /// the rest of the day by saving today's date in system settings.
        /// </summary>
        private void requestTicketDataHistory()
        {
            try
            {
                #region 检查前端控制查询时间
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

                // The lockout date is stored as text. A missing or unparseable value falls back to
                // yesterday, which never equals today, so the query goes ahead.
                if (!DateTime.TryParse(systemSettingRepository.GetValue(SystemSettingKey.CustomerHistory_QueryTime), out var time))
                {
                    //如果是无效时间，则时间设置为前一天
                    time = DateTime.Now.AddDays(-1);
                }
                // The lockout date is saved below as DateTime.Now.Date.ToString(), so it matches
                // only until the calendar date changes. Both the write and this parse use the
                // current culture.
                if (time == DateTime.Now.Date)
                {
                    MessageBox.Show(Window.GetWindow(window), LocalizeExtensions.Localize("该会员历史数据查询超量，请隔天再试！", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒"));
                    return;
                }
                #endregion
                // This path does not page; clearing the cursor makes queryNextTicketDataHistory do
                // nothing afterwards.
                _currPostBackParameter = null;
                var msg = "";
                //请求参数
                QueryCustomerHistoryTicketSimpleDetailsRequestModel requestModel = new QueryCustomerHistoryTicketSimpleDetailsRequestModel();
                requestModel.startTime = StartDateTime;
                // Makes the end day inclusive, as in the paged path.
                requestModel.endTime = EndDateTime.AddDays(1);
                // A missing current customer is sent as uid 0 instead of throwing.
                requestModel.customerUid = CustomerHistoryViewModel.Current.CurrentCustomer?.UId ?? 0;
                requestModel.queryAllStoreConsume = IsQueryAllStoreConsume ? 0 : 1;
                // Store 0 is the all-stores entry and sends no filter. Convert.ToInt32 throws
                // OverflowException for an id above the int range; the outer catch logs it.
                if (StoreId != 0)
                {
                    var storeIds = new List<int>() { Convert.ToInt32(StoreId) };
                    requestModel.specifyUserIds = storeIds;
                }
                if (!string.IsNullOrEmpty(SearchNo))
                {
                    // Any "#" turns the text into a table card number with every "#" removed, so
                    // "#12" becomes "12". Without "#", the whole text is sent as the ticket
                    // serial.
                    if (SearchNo.Contains("#"))
                    {
                        requestModel.tableCardNo = SearchNo.Replace("#", "");
                    }
                    else
                    {
                        requestModel.ticketSn = SearchNo;
                    }
                }

                // Both are filled inside the loading-window lambda and read after it returns.
                QueryCustomerHistoryTicketSimpleDetailsResponeModel result = null;
                var ticketModels = new List<CustomerTicketViewModel>();

                IMessageController loadingWindow = InstanceFactory.Current.GetInstance<IMessageController>();
                loadingWindow.SetOwner(window);

                //单据列表查询
                var customerTicketHistoryResult = loadingWindow.LoadingWindow(LocalizeExtensions.Localize("正在查询历史单据，请稍后...", "PeltaLin.CustomerModule"),
                () =>
                {
                    var _customerService = ObjectsContainer.GetObject<ICustomerServices>();
                    //尝试查询3次，避免后台查询+限制引起的bug
                    for (int i = 0; i < 3; i++)
                    {
                        // Tried at most three times, stopping at the first response with Success
                        // status.
                        result = _customerService.GetCustomerTicketSimpleDetailsHistory(requestModel, out msg);

                        if (result?.Status == ResponseStatus.Success)
                        {
                            break;
                        }

                        //如果最后一次，则提示限制错误
                        if (i == 2)
                        {
                            // After the third failed try the lockout message is shown from inside
                            // the loading lambda, and today's date is saved, so the check above
                            // blocks this path until tomorrow.
                            MessageBox.Show(Window.GetWindow(window), LocalizeExtensions.Localize("该会员历史数据查询超量，请隔天再试！", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                            systemSettingRepository.Set(SystemSettingKey.CustomerHistory_QueryTime, DateTime.Now.Date.ToString(), LocalizeExtensions.Localize("会员消费记录禁止查询时间", "PeltaLin.CustomerModule"));
                        }
                    }
                    // Only a successful response is converted.
                    if (result?.Status == ResponseStatus.Success)
                    {
                        // Reset to empty before conversion so that the converter, which counts the
                        // existing rows, numbers the new rows from 1.
                        TicketListModels = new ObservableCollection<CustomerTicketViewModel>();
                        //列表模型赋值

                        var tickets = result?.data;
                        if (tickets != null)
                        {
                            ConvertToCustomerTicketViewModel(tickets, out ticketModels);
                        }
                    }
                    // The dialog result comes from msg, not Status. A failed status with an empty
                    // msg still returns true and ends with an empty list.
                    return string.IsNullOrEmpty(msg);
                });

                if (customerTicketHistoryResult != true)
                {
                    // A failed query clears the selected ticket.
                    CurrentTicket = null;
                    MessageBox.Show(Window.GetWindow(window), msg, LocalizeExtensions.Localize("提醒"));
                }
                else
                {
                    // Replaced with a new collection so bindings see one change rather than one
                    // per row.
                    TicketListModels = new ObservableCollection<CustomerTicketViewModel>(ticketModels);

                    // Runs the first row's CheckCommand to select it automatically; with no rows
                    // the null-conditional chain does nothing.
                    TicketListModels?.FirstOrDefault()?.CheckCommand?.Execute(null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including store id overflow, are only logged.
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("查询会员历史单据出错:{0}"), ex.ToString());
            }
        }

        /// <summary>
        /// Builds one row model per ticket, filling the row number, store name, cashier, guiders,
        /// joined payment method names and per-method card totals. Numbering continues from
        /// TicketListModels.Count. Null or empty input gives an empty list and makes no repository
        /// calls.
        /// </summary>
        private void ConvertToCustomerTicketViewModel(List<TicketAddRequestModel.Ticket> tickets, out List<CustomerTicketViewModel> allModels)
        {
            allModels = new List<CustomerTicketViewModel>();

            if (tickets == null || !tickets.Any())
                return;

            // Every cashier is loaded once per batch and matched in memory, instead of one lookup
            // per ticket.
            var cashiersAll = ObjectsContainer.GetObject<ICashierRepository>().GetAllCashier();
            var no = ((TicketListModels?.Count) ?? 0);
            foreach (var ticket in tickets)
            {
                var model = new CustomerTicketViewModel(ticket, this);

                model.No = ++no;
                string storeName = "";
                // A userId missing from StoresDic leaves storeName as null, because TryGetValue
                // writes the default on a miss.
                StoresDic.TryGetValue(Convert.ToInt64(ticket.userId), out storeName);
                model.StoreName = storeName;
                // With no matching cashier UId, CashierName is left unset on the row.
                var selectCashier = cashiersAll?.FirstOrDefault(o => o.UId == ticket.cashierUid);
                if (selectCashier != null)
                    model.CashierName = selectCashier.Name + "(" + selectCashier.JobNumber + ")";

                // Same guider text as the detail view: ticket-level guiders first, item-level
                // guiders as a fallback.
                model.GuidersNames = ProcessGuiders(ticket);

                // Method names are joined with commas in payment order, duplicates included.
                // Amounts are added up by matching the payMethod text against localized card
                // labels. For example, 30 and 10 under a stored-value label plus 20 in cash give
                // CardPayAmount 40 and a three-name list.
                if (ticket.ticketpayments != null && ticket.ticketpayments.Count > 0)
                {
                    List<string> payMethods = new List<string>();
                    foreach (var item in ticket.ticketpayments)
                    {
                        var paym = item.payMethod;
                        // A payment with an empty method name is skipped entirely, amount
                        // included.
                        if (!string.IsNullOrEmpty(paym))
                        {
                            payMethods.Add(paym);

                            if (paym == LocalizeExtensions.Localize("次卡", "PeltaLin.CustomerModule"))
                            {
                                model.PayCardAmount += item.amount;
                            }
                            else if (paym == LocalizeExtensions.Localize("储值卡", "PeltaLin.CustomerModule") || paym == LocalizeExtensions.Localize("购物卡", "PeltaLin.CustomerModule") || paym == LocalizeExtensions.Localize("预付卡", "PeltaLin.CustomerModule"))
                            {
                                model.CardPayAmount += item.amount;
                            }
                        }
                    }
                    if (payMethods.Count > 0)
                    {
                        model.PayMethodName = string.Join(",", payMethods);
                    }
                }

                allModels.Add(model);
            }
        }

        /// <summary>
        /// 当前选择的单据
        /// </summary>
        public TicketAddRequestModel.Ticket CurrentTicket
        {
            get { return currentTicket; }
            set
            {
                currentTicket = value;
                RaiseNotifyPropertyChanged("IsProductForTotalAmount");
                RaiseNotifyPropertyChanged("CurrentTicket");
                RaiseNotifyPropertyChanged("GuiderInfo");
                RaiseNotifyPropertyChanged("PetName");
            }
        }

        /// <summary>
        /// Rebuilds every detail field from one ticket. Clearing comes first so that a null ticket
        /// leaves blank details instead of the previous ticket's data. An exception is logged and
        /// leaves whatever fields were already filled.
        /// </summary>
        internal void InitData(TicketAddRequestModel.Ticket ticket)
        {
            try
            {
                ClearTicketDetails();
                if (ticket == null) return;

                // Each step is independent and sets its own bound property. ProcessItems must run
                // before printing, because PrintOrder reads CurrentTicketItems.
                ProcessItems(ticket.ticketItems);
                ProcessPayment(ticket.ticketpayments);
                CashierName = ProcessCashier(ticket);
                GuidersNames = ProcessGuiders(ticket);
                RefreshAmountDetail(ticket);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("会员历史单据初始化出错:{0}"), ex.ToString());
            }
        }
        /// <summary>
        /// A new empty collection, not a cleared one, so the binding sees the change.
        /// </summary>
        private void ClearTicketDetails()
        {
            CurrentTicketItems = new ObservableCollection<CustomerTicketItemViewModel>();
            PaymentDetail = "";
            TicketAmountDetail = "";
            CashierName = "";
            GuidersNames = "";
        }
        /// <summary>
        /// Turns ticket items into display rows. Items under a combo promotion rule with a known
        /// combo group fold into a single header row with the items as sub-rows; every other item
        /// becomes its own row with a running Id and a product image. The result is published once
        /// at the end.
        /// </summary>
        private void ProcessItems(IEnumerable<TicketAddRequestModel.TicketItem> ticketItems)
        {
            // Null or empty input returns early, leaving the empty collection set by
            // ClearTicketDetails.
            List<TicketAddRequestModel.TicketItem> items = ticketItems?.ToList();
            if (items == null || !items.Any())
                return;

            // Read once, not once per row.
            bool isShowProductImg = ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.IsShowProductImg, "1", "1");

            var currentTicketItems = new List<CustomerTicketItemViewModel>();
            var promotionComboRepository = ObjectsContainer.GetObject<IPromotionComboRepository>();
            // Combo groups, combos and option packages are each loaded once before the loop and
            // matched in memory.
            var comboGroups = promotionComboRepository.GetPromotionComboGroup(false);
            var allCombosList = promotionComboRepository.GetAllPromotionCombos();
            var packages = promotionComboRepository.GetPromotionOptionPackages(allCombosList?.Select(o => o.PromotionOptionPackageUid));

            // 批量查询商品
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var stopwatch = Stopwatch.StartNew();
            // Products are fetched in one batch for distinct positive uids. Items with a uid of 0
            // or less get a null product.
            var productUids = items
                .Where(o => o != null && o.productUid > 0)
                .Select(o => o.productUid)
                .Distinct()
                .ToList();
            var products = productUids.Any()
                ? productRepository.GetPoductListByUids(productUids)?.ToList()
                : new List<Product>();
            // Logs item count, product count and elapsed milliseconds for the batch lookup.
            LoggerFactory.GetLogger().InfoFormatAsync(
                "会员历史单据详情商品查询完成，itemCount:{0}, productCount:{1}, elapsed:{2}ms",
                items.Count,
                products?.Count ?? 0,
                stopwatch.ElapsedMilliseconds);

            // Running Id for top-level rows only; combo sub-rows do not use one.
            var id = 0;

            foreach (var item in items)
            {
                if (item == null)
                    continue;

                // Only the first discount detail of type PROMOTION_COMBO counts, and its rule uid
                // selects the combo group.
                var discountDetail = item?.discountDetails?.FirstOrDefault(o => o.discountType == "PROMOTION_COMBO");
                var comboGroup = comboGroups?.FirstOrDefault(o => o.promotionRuleUId == discountDetail?.discountRuleUid);
                var p = products?.FirstOrDefault(o => o.uId == item.productUid);
                // An item becomes part of a combo only when both the combo discount and its group
                // are found; otherwise it is a plain row.
                if (discountDetail != null && comboGroup != null)
                {
                    var promotionCombos = allCombosList?.FirstOrDefault(o => o.PromotionRuleUId == discountDetail.discountRuleUid && o.ProductUId == item.productUid);
                    var promotionOptionPackage = promotionCombos == null ? null : packages?.FirstOrDefault(o => o.Uid == promotionCombos.PromotionOptionPackageUid);

                    var attributeAmount = item.ticketItemAttributes?.Sum(o => (decimal.TryParse(o.attributeValue, out var attrPrice) ? attrPrice : 0m) * (o.quantity ?? 1));

                    // Grouped by discount rule uid: every item under the same combo rule joins the
                    // header row made for the first such item.
                    var comboItem = currentTicketItems?.FirstOrDefault(o => o.discountRuleUid == discountDetail.discountRuleUid);
                    if (comboItem == null)
                    {
                        id++;
                        // Quantity is 1 when the package's OptionQuantity exceeds the summed
                        // quantity of items with this promotionRuleUid and productUid, or when it
                        // is 0; otherwise it is the ceiling of sum / OptionQuantity.
                        // OptionQuantity 2 with a sum of 5 gives ceil(2.5) = 3; OptionQuantity 6
                        // gives 1. With no package, both lifted comparisons are false and the
                        // divisor is 1, so quantity equals the sum. totalAmount starts as this
                        // first item's amount.
                        TicketAddRequestModel.TicketItem comboDetail = new TicketAddRequestModel.TicketItem()
                        {
                            name = comboGroup.comboName,
                            PackageUid = comboGroup.uid + "_" + id,
                            quantity =
                            promotionOptionPackage?.OptionQuantity > ticketItems.Where(o => o.promotionRuleUid == item.promotionRuleUid && o.productUid == item.productUid).Sum(o => o.quantity)
                            || promotionOptionPackage?.OptionQuantity == 0
                            ? 1 : Math.Ceiling(ticketItems.Where(o => o.promotionRuleUid == item.promotionRuleUid && o.productUid == item.productUid).Sum(o => o.quantity) / (promotionOptionPackage?.OptionQuantity ?? 1)),
                            sellPrice = comboGroup.comboPrice,
                            totalAmount = item.totalAmount,
                        };
                        // The header has no product, and its image comes from the group's default
                        // image. The current item becomes the first sub-row.
                        var comboItemViewModel = new CustomerTicketItemViewModel(comboDetail, null)
                        {
                            Id = id,
                            discountRuleUid = discountDetail.discountRuleUid,
                            GroupUId = comboGroup.uid,
                            TicketItemsSub = new List<CustomerTicketItemViewModel>() { new CustomerTicketItemViewModel(item, p) },
                            ProductImagePath = comboGroup.defaultImagePath,
                            ProductImage = ProductImage.GetProductImageSourceWithIndustryVersion(comboGroup.defaultImagePath, true, true),
                            IsShowProductImag = isShowProductImg
                        };

                        currentTicketItems.Add(comboItemViewModel);
                    }
                    else
                    {
                        // Later combo items are added as sub-rows without an Id or image setting.
                        // Only the header's totalAmount grows; its quantity is not recomputed.
                        var itemViewModel = new CustomerTicketItemViewModel(item, p);
                      
                        comboItem.TicketItemsSub.Add(itemViewModel);
                        comboItem.Item.totalAmount = comboItem.Item.totalAmount + item.totalAmount;
                    }
                }
                else
                {
                    // Plain item: next Id, with image path from its product, which is null when
                    // the product was not found.
                    id++;

                    CustomerTicketItemViewModel itemViewModel = new CustomerTicketItemViewModel(item, p);

                    itemViewModel.Id = id;
                    itemViewModel.ProductImagePath = p?.path;
                    itemViewModel.ProductImage = ProductImage.GetProductImageSourceWithIndustryVersion(p?.path, true, true);
                    itemViewModel.IsShowProductImag = isShowProductImg;
                    currentTicketItems.Add(itemViewModel);
                }
            }
            // Published as a single new collection so the view refreshes once.
            CurrentTicketItems = new ObservableCollection<CustomerTicketItemViewModel>(currentTicketItems);
        }
        /// <summary>
        /// Lists non-zero payments as "method ￥amount" with two decimals, joined by "+". For
        /// example, 20 in one method and 0 in another give just the first part. A null or empty
        /// list leaves PaymentDetail unchanged.
        /// </summary>
        private void ProcessPayment(List<TicketAddRequestModel.TicketPayment> payments)
        {
            List<string> paymentString = new List<string>();
            if (payments != null && payments.Any())
            {
                foreach (TicketAddRequestModel.TicketPayment item in payments)
                {
                    if (item.amount != 0)
                        paymentString.Add(string.Format("{0} ￥{1:F2}", item.payMethod, item.amount));
                }
                PaymentDetail = string.Join("+", paymentString.ToArray());
            }
        }
        /// <summary>
        /// Looks up one cashier by uid and formats "Name(JobNumber)"; returns an empty string when
        /// none is found.
        /// </summary>
        private string ProcessCashier(TicketAddRequestModel.Ticket ticket)
        {
            string cashierName = "";
            var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetCashier(ticket.cashierUid);
            if (cashier != null)
                cashierName = cashier.Name + "(" + cashier.JobNumber + ")";
            return cashierName;
        }

        /// <summary>
        /// Ticket-level guiders take priority; only when there are none are guiders gathered from
        /// every item. Each is formatted "Name(JobNumber)", duplicates are removed keeping
        /// first-seen order, and the result is joined with "、". Items showing A(01), A(01), B(02)
        /// give "A(01)、B(02)". A null ticket gives "".
        /// </summary>
        private string ProcessGuiders(TicketAddRequestModel.Ticket ticket)
        {
            string guidersName = "";
            List<string> guiderNameList = new List<string>();
            if (ticket?.saleGuiderList?.Any() == true)
            {
                guiderNameList = ticket.saleGuiderList.Select(o => o.GuiderName + "(" + o.GuiderJobNumber + ")").ToList();
            }
            else if (ticket?.ticketItems?.Any() == true)
            {
                foreach (var item in ticket.ticketItems)
                {
                    if (item.saleGuiderList?.Any() == true)
                    {
                        guiderNameList.AddRange(item.saleGuiderList.Select(o => o.GuiderName + "(" + o.GuiderJobNumber + ")"));
                    }
                }
            }

            if (guiderNameList != null && guiderNameList.Any())
            {
                List<string> tmp = new List<string>();
                foreach (var item in guiderNameList)
                {
                    if (!tmp.Contains(item))
                        tmp.Add(item);
                }
                guidersName = string.Join("、", tmp);
            }

            return guidersName;
        }

        /// <summary>
        /// Builds "goods total - discount + service fee + tax = order total". Goods total is Σ
        /// sellPrice×quantity and discount is goods total minus Σ totalAmount. Items 10×2 paid 18
        /// and 5×1 paid 5 give 25 and a discount of 2. Discount, service fee and tax are left out
        /// only when they are exactly zero.
        /// </summary>
        private void RefreshAmountDetail(TicketAddRequestModel.Ticket ticket)
        {
            var ticketItems = ticket?.ticketItems;

            TicketAmountDetail = string.Format(LocalizeExtensions.Localize("商品总额 ￥{0:F2}", "PeltaLin.CustomerModule"), ticketItems?.Sum(o => o.sellPrice * o.quantity));
            var discountAmount = ticketItems?.Sum(o => (o.sellPrice * o.quantity) - o.totalAmount) ?? decimal.Zero;
            if (discountAmount != decimal.Zero)
            {
                TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" - 折扣 ￥{0:F2}", "PeltaLin.CustomerModule"), discountAmount);
            }

            if (ticket?.serviceFee != decimal.Zero)
            {
                TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" + 服务费 ￥{0:F2}", "PeltaLin.CustomerModule"), ticket?.serviceFee);
            }

            if (ticket?.taxFee != decimal.Zero)
            {
                TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" + 税费 ￥{0:F2}", "PeltaLin.CustomerModule"), ticket?.taxFee);
            }

            TicketAmountDetail += string.Format(LocalizeExtensions.Localize(" = 订单总金额 ￥{0:F2}", "PeltaLin.CustomerModule"), ticket?.totalAmount);
        }
        public Dictionary<long, string> StoresDic
        {
            get { return storesDic; }
            set
            {
                storesDic = value;
                RaiseNotifyPropertyChanged("StoresDic");
            }
        }
        public string CashierName
        {
            get { return cashierName; }
            set
            {
                cashierName = value;
                RaiseNotifyPropertyChanged("CashierName");
            }
        }
        public string GuidersNames
        {
            get { return guidersNames; }
            set
            {
                guidersNames = value;
                RaiseNotifyPropertyChanged("GuidersNames");
            }
        }
        public ObservableCollection<CustomerTicketItemViewModel> CurrentTicketItems
        {
            get { return currentTicketItems; }
            set
            {
                currentTicketItems = value;
                RaiseNotifyPropertyChanged("CurrentTicketItems");
            }
        }
        /// <summary>
        /// 是否选择的是销售单
        /// </summary>
        public bool IsTicket
        {
            get { return isTicket; }
            set
            {
                isTicket = value;
                RaiseNotifyPropertyChanged("IsTicket");
                if (isTicket)
                {
                    if (TicketListModels == null)
                    {
                        SearchCommand.Execute(null);
                    }
                }
            }
        }
        /// <summary>
        /// 宠物名
        /// </summary>
        public string PetName
        {
            get
            {
                var info = string.Empty;
                var ticketItems = currentTicket?.ticketItems?.Where(o => !string.IsNullOrEmpty(o.ticketItemNextConsumptionReminder?.petName));
                if (ticketItems!=null && ticketItems.Any())
                {
                    info = string.Join("、", ticketItems.Select(o => o.ticketItemNextConsumptionReminder?.petName));
                }

                return info;
            }
        }
        /// <summary>
        /// Ticket-level guiders only, formatted "Name JobNumber" with a space. Unlike
        /// ProcessGuiders, it has no item fallback and no parentheses.
        /// </summary>
        public string GuiderInfo
        {
            get
            {
                if (currentTicket?.saleGuiderList?.Any() == true)
                {
                    return string.Join("、", currentTicket.saleGuiderList.Select(o => o.GuiderName + " " + o.GuiderJobNumber).ToArray());
                }
                return string.Empty;
            }
        }
        public string TicketAmountDetail
        {
            get { return ticketAmountDetail; }
            set
            {
                ticketAmountDetail = value;
                RaiseNotifyPropertyChanged("TicketAmountDetail");
            }
        }
        public string PaymentDetail
        {
            get { return paymentDetail; }
            set
            {
                paymentDetail = value;
                RaiseNotifyPropertyChanged("PaymentDetail");
            }
        }
        /// <summary>
        /// 是否查询宠物模式下一次消费提醒单据
        /// </summary>
        public bool IsNextconsumptionreminder
        {
            get { return isNextconsumptionreminder; }
            set { isNextconsumptionreminder = value; RaiseNotifyPropertyChanged("IsNextconsumptionreminder"); }
        }
        /// <summary>
        /// Queries replace this collection outright; paging adds to the existing one.
        /// </summary>
        public ObservableCollection<CustomerTicketViewModel> TicketListModels
        {
            get { return ticketListModels; }
            set
            {
                ticketListModels = value;
                RaiseNotifyPropertyChanged("TicketListModels");
            }
        }

        /// <summary>
        /// 记录弹出的查询项目框中 记录选择的数据
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }

        /// <summary>
        /// 是否查询所有门店消费记录
        /// </summary>
        public bool IsQueryAllStoreConsume
        {
            get
            {
                return isQueryAllStoreConsume;
            }
            set
            {
                isQueryAllStoreConsume = value;
                RaiseNotifyPropertyChanged("IsQueryAllStoreConsume");
            }
        }
        /// <summary>
        /// 起始日期
        /// </summary>
        public DateTime StartDateTime
        {
            // Reads are clamped between one year ago and today. A stored date two years back reads
            // as midnight one year ago, and a future date reads as today at midnight. Values
            // inside the range come back with their time intact.
            get
            {
                if (DateTime.Now.AddYears(-1).Date > startDateTime.Date)
                {
                    return DateTime.Now.AddYears(-1).Date;
                }
                else if (startDateTime.Date > DateTime.Now.Date)
                {
                    return DateTime.Now.Date;
                }

                return startDateTime;
            }
            set
            {
                //1. 根据后台开关/固定限制返回允许的最早日期
                var clamped = CashierQueryRangeLimit.Clamp(value);

                //2. 只在"确实触发限制"时提示
                if (clamped != value)
                {
                    MessageBox.Show(
                        Window.GetWindow(window),
                        string.Format(
                            LocalizeExtensions.Localize("仅可查询{0}个月内的数据！", "PeltaLin.CustomerModule"),
                            CashierQueryRangeLimit.GetLimitMonths().GetValueOrDefault()
                        ),
                        LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                }

                //3. 真正赋值
                startDateTime = clamped;
                // Notifies with the clamped value stored; the getter's one-year window still
                // applies on top of it.
                RaiseNotifyPropertyChanged(nameof(StartDateTime));
            }
        }
        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime EndDateTime
        {
            // Same one-year and today bounds as the start date, but always returned as a midnight
            // date. DateTime.Now set in the constructor therefore reads as today at 00:00, and the
            // query code adds a day.
            get
            {
                if (DateTime.Now.AddYears(-1).Date > endDateTime.Date)
                {
                    return DateTime.Now.AddYears(-1).Date;
                }
                else if (endDateTime.Date > DateTime.Now.Date)
                {
                    return DateTime.Now.Date;
                }
                return endDateTime.Date;
            }
            set
            {
                // Stored without clamping or a message; all limits are applied when the value is
                // read.
                endDateTime = value;
                RaiseNotifyPropertyChanged("EndDateTime");
            }
        }
        /// <summary>
        /// 返回
        /// </summary>
        public IViewCommand BackCommand
        {
            // A new command object on each get. Setting DialogResult closes the window as
            // cancelled; WPF allows this only on a window shown with ShowDialog.
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (window != null)
                    {
                        window.DialogResult = false;
                        window.Close();
                    }
                });
            }
        }
        /// <summary>
        /// 小票消费历史返回
        /// </summary>
        public IViewCommand BackHistoryCommand
        {
            get
            {
                // Same as BackCommand but closes the separate history window.
                return new ActionCommand((obj) =>
                {
                    if (windowHistory != null)
                    {
                        windowHistory.DialogResult = false;
                        windowHistory.Close();
                    }
                });
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        public IViewCommand SearchCommand
        {
            // Rejects a start later than the end, comparing the clamped getter values. Supermarket
            // then runs the single query; every other edition starts a fresh paged query.
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (StartDateTime > EndDateTime)
                    {
                        MessageBox.Show(Window.GetWindow(window), LocalizeExtensions.Localize("起始日期大于结束日期,请重新选择！", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                        return;
                    }
                    if (PosClientContext.IndustryVersion != IndustryVersion.Supermarket)
                    {
                        requestTicketDataHistoryForPet();
                        return;
                    }
                    requestTicketDataHistory();
                });
            }
        }
        /// <summary>
        /// Visibility of a popup, which CloseCommand toggles.
        /// </summary>
        private bool isShow;
        public bool IsShow
        {
            get { return isShow; }
            set
            {
                isShow = value;
                RaiseNotifyPropertyChanged("IsShow");
            }
        }
        /// <summary>
        /// 关闭弹出框
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                // Flips IsShow, so the same command also reopens the popup.
                return new ActionCommand((obj) =>
                {
                    IsShow = !IsShow;
                });
            }
        }
        /// <summary>
        /// 时间选择
        /// </summary>
        public IViewCommand DateSelectCommand
        {
            // Presets set the start date only; the end is always reset to now, and no query runs.
            // "Three" on the 10th gives the 7th through the 10th, sent as ending the 11th at
            // 00:00. An unknown key leaves the start as it was but still resets the end.
            get
            {
                return new ActionCommand((obj) =>
                {
                    var timeType = obj.ToString();
                    //起始日期
                    switch (timeType)
                    {
                        case "One":
                            StartDateTime = DateTime.Today;
                            break;
                        case "Three":
                            StartDateTime = DateTime.Today.AddDays(-3);
                            break;
                        case "Week":
                            StartDateTime = DateTime.Today.AddDays(-7);
                            break;
                        case "Month":
                            StartDateTime = DateTime.Today.AddMonths(-1);
                            break;
                    }
                    //截止日期
                    EndDateTime = DateTime.Now;

                });
            }
        }

        #region 订单详细信息

        /// <summary>
        /// 打印订单详情
        /// </summary>
        public IViewCommand PrintOrder
        {
            // Needs a selected ticket and a confirmation. In host-print mode the whole ticket goes
            // to the host through HostClientEvent. Otherwise a local template is built from the
            // displayed rows and the ticket's payments, then queued to the app printer. Exceptions
            // are logged only.
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (currentTicket == null)
                    {
                        MessageBox.Show(Window.GetWindow(window), LocalizeExtensions.Localize("请先选择单据！", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("提醒", "PeltaLin.CustomerModule"));
                        return;
                    }

                    if (MessageBox.OKCancelShow(Window.GetWindow(window), LocalizeExtensions.Localize("确认打印订单", "PeltaLin.CustomerModule"),
                      LocalizeExtensions.Localize("系统提示", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("打印", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("取消", "PeltaLin.CustomerModule")) == MessageBoxResult.OK)
                    {
                        try
                        {
                            // Locally stored items for the ticket; AddTicketItemContent prefers
                            // their PackageUid and GroupUId over the values in the history data.
                            List<TicketItem> ticketDetails = ObjectsContainer.GetObject<ITicketRepository>().GetTicketItemByTicketId(CurrentTicket.uid).ToList();

                            //角色配置为 主机打印机，客户端不打印
                            if (ObjectsContainer.GetObject<ISystemSettingServices>().IsHostPrint())
                            {
                                // The host path wraps the selected ticket in a one-ticket request
                                // model; none of the local template building below runs.
                                ClientPrintData printData = new ClientPrintData();
                                TicketAddRequestModel sale = new TicketAddRequestModel();

                                sale.tickets = new List<TicketAddRequestModel.Ticket>();
                                sale.tickets.Add(CurrentTicket);

                                printData.TicketData = new ClientPrintData_TicketPrint
                                {
                                    TicketDetailInfo = sale
                                };

                                var hostArgs = new Domain.Events.HostClientEventArgs
                                {
                                    AtionType = Domain.Events.HostClientEventAtionType.PrintOrder,
                                    PrintData = new Domain.Events.HostPrintData { Data = printData }
                                };

                                new Domain.Events.HostClientEvent().RaiseEvent(hostArgs);
                            }
                            else
                            {
                                TicketTemp tpl = TicketTemp.GetTemplate(true);
                                decimal totalAmount = 0;
                                decimal qty = 0;
                                decimal _attributeAmount = 0;
                                decimal _totalAmount = 0;
                                decimal _qty = 0;
                                string _strGuiders = "";
                                string _strRemark = "";
                                #region ticket item
                                // Printing walks the displayed rows built by ProcessItems, not the
                                // raw ticket items, so combo grouping carries over. Header rows
                                // are not printed themselves; each sub-row is printed with the
                                // header's quantity as the package quantity.
                                if (CurrentTicketItems != null && CurrentTicketItems.Any())
                                {
                                    foreach (var item in CurrentTicketItems)
                                    {
                                        if (item.TicketItemsSub != null && item.TicketItemsSub.Any())
                                        {
                                            foreach (var subitem in item.TicketItemsSub)
                                            {
                                                // Writes onto the sub-row's own item, so the
                                                // displayed sub-rows keep the header's PackageUid
                                                // and GroupUId after printing.
                                                subitem.Item.PackageUid = item.Item.PackageUid;
                                                subitem.GroupUId = item.GroupUId;
                                                AddTicketItemContent(subitem, ticketDetails, tpl, item.Item.quantity, out _attributeAmount, out _totalAmount, out _qty, out _strGuiders, out _strRemark);
                                                // Only the total and quantity outputs are added up
                                                // here.
                                                totalAmount = totalAmount + _totalAmount;
                                                qty = qty + _qty;
                                            }
                                            continue;
                                        }

                                        AddTicketItemContent(item, ticketDetails, tpl, null, out _attributeAmount, out _totalAmount, out _qty, out _strGuiders, out _strRemark);
                                        totalAmount = totalAmount + _totalAmount;
                                        qty = qty + _qty;
                                    }
                                }
                                #endregion ticket item

                                #region ticket payment
                                // May be null; it is passed to SetTemplate as is.
                                var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetCashier(currentTicket.cashierUid);

                                List<TicketPayment> paymentsList = new List<TicketPayment>();
                                string paymentMethodPrintText = "";
                                if (currentTicket.ticketpayments != null && currentTicket.ticketpayments.Any())
                                {
                                    foreach (TicketAddRequestModel.TicketPayment payment in currentTicket.ticketpayments)
                                    {
                                        // Each history payment becomes a TicketPayment with a
                                        // freshly generated UId. Its ToString text is appended
                                        // with ";" after every entry, including the last.
                                        var payMentModel = new TicketPayment();
                                        payMentModel.PaymentId = payment.paymentId;
                                        payMentModel.localOrderNo = payment.localOrderNo;
                                        payMentModel.externalOrderNo = payment.externalOrderNo;
                                        payMentModel.UId = UIdGenerator.CreateNew();
                                        payMentModel.TicketUId = currentTicket.uid;
                                        payMentModel.Amount = payment.amount;
                                        payMentModel.PaymentDiscountAmount = payment?.paymentDiscountAmount ?? decimal.Zero;
                                        payMentModel.PayMethod = payment.payMethod;
                                        payMentModel.PayMethodCode = payment.payMethodCode;
                                        paymentsList.Add(payMentModel);
                                        paymentMethodPrintText += payMentModel.ToString() + ";";
                                    }
                                }
                                #endregion

                                #region 配送类型
                                string ticketDeliveryTypeStr = "";
                                // Delivery types 1, 2 and 3 get labels; any other value prints
                                // blank.
                                switch (currentTicket.ticketDeliveryTypeId)
                                {
                                    case 1:
                                        ticketDeliveryTypeStr = LocalizeExtensions.Localize("送货上门", "PeltaLin.CustomerModule");
                                        break;
                                    case 2:
                                        ticketDeliveryTypeStr = LocalizeExtensions.Localize("外卖", "PeltaLin.CustomerModule");
                                        break;
                                    case 3:
                                        ticketDeliveryTypeStr = LocalizeExtensions.Localize("堂食", "PeltaLin.CustomerModule");
                                        break;
                                    default:
                                        break;
                                }
                                #endregion 配送类型

                                #region Ticket on table
                                string ticketOnTableStr = "";
                                // The table card number is printed only when tableUid is 0. A null
                                // ticketOnTable makes the lifted comparison false, so nothing is
                                // printed.
                                if (currentTicket.ticketOnTable?.tableUid == 0)
                                {
                                    ticketOnTableStr = currentTicket.ticketOnTable.tableCardNo;
                                }
                                #endregion

                                // Positional arguments. Tax and service fee are passed as 0, and
                                // the order total appears both as a decimal and as text.
                                tpl.SetTemplate(
                                    cashier,
                                    CustomerHistoryViewModel.Current.CurrentCustomer,
                                    currentTicket.totalAmount,
                                    ticketDeliveryTypeStr,
                                    currentTicket.remark,
                                    "",//卡内金额变动
                                    ticketOnTableStr,
                                    currentTicket.totalAmount.ToString(),
                                    currentTicket.sn,
                                    LocalizeExtensions.Localize("会员消费历史订单", "PeltaLin.CustomerModule"),
                                    totalAmount,
                                    currentTicket.discount,
                                    decimal.Zero,
                                    decimal.Zero,
                                    GlobalProperty.TicketPrintSize,
                                    paymentMethodPrintText,
                                    0,//taxfee
                                    0,//serviceFee
                                    currentTicket.datetime,
                                    null,
                                    currentTicket.customerPoint,
                                    0,
                                    0,
                                    0,
                                    paymentsList);

                                tpl.SetDataAdapter(currentTicket);
                                tpl.DiscountDetails = currentTicket.discountDetails;
                                tpl.RestaurantAreaUid = currentTicket.ticketOnTable?.tableAreaUid;

                                // Names and job numbers are joined separately, in the same order,
                                // so their positions match.
                                if (currentTicket.saleGuiderList?.Any() == true)
                                {
                                    tpl.GuiderName = string.Join("、", currentTicket.saleGuiderList.Select(o => o.GuiderName));
                                    tpl.GuiderNumber = string.Join("、", currentTicket.saleGuiderList.Select(o => o.GuiderJobNumber));
                                }
                                //电视端排队，应连电视盒子的LineUp_LorroDor
                                tpl.LineUp_LorroDor = GetLineUp_LorroDor(currentTicket);

                                // Queued for printing first, then the template is cleared.
                                AppPrinter.getAppPrinter().AddCashierTicketItem("", tpl);
                                tpl.ClearTemplate();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure anywhere in building or queueing is logged; nothing is
                            // shown to the user.
                            LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("【会员历史销售单据】打印出错：") + ex.ToString());
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 电视端排队桌台号
        /// </summary>
        private string GetLineUp_LorroDor(TicketAddRequestModel.Ticket ticket)
        {
            // For each table found in the ticket's table details, writes the area name followed by
            // the table name, joined with ";". A table whose area is not found shows only its
            // name; no details gives "".
            var result = "";
            if (ticket.ticketOnTable?.details?.Any() == true)
            {
                var areaRepository = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>();

                var ranges = ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRanges(ticket.ticketOnTable.details.Select(o => o.tableUid));

                var areas = areaRepository.GetRangesByUids(ticket.ticketOnTable.details.Select(o => o.tableAreaUid.ToString()).ToArray());

                if (ranges != null && ranges.Any())
                {
                    List<string> tableNumbers = new List<string>();
                    foreach (var table in ranges)
                    {
                        var area = areas?.FirstOrDefault(o => o.UId == table.RestaurantAreaUId);
                        tableNumbers.Add($"{area?.Name}{table.Name}");
                    }
                    result = string.Join(";", tableNumbers);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one print line and one TicketItemTemp for a row and returns its totals through the
        /// out parameters. Those are zeroed first, so a row with no item adds nothing.
        /// </summary>
        private void AddTicketItemContent(CustomerTicketItemViewModel model, List<TicketItem> ticketItems, TicketTemp tpl, decimal? packageQty, out decimal attributeAmount, out decimal totalAmount, out decimal qty, out string strGuiders, out string strRemark)
        {
            totalAmount = 0;
            qty = 0;
            attributeAmount = 0;
            strGuiders = "";
            strRemark = "";

            var item = model.Item;
            if (item == null)
            {
                return;
            }

            attributeAmount = item.GetProductAttributeOriginalPrice(item.quantity);
            // This is the pre-discount amount, rounded to two places away from zero: a sellPrice
            // of 3.335 × 1 with no attributes gives 3.34. PrintOrder sums it as the template's
            // goods total.
            totalAmount = totalAmount + Math.Round(item.sellPrice * item.quantity + attributeAmount, 2, MidpointRounding.AwayFromZero);
            qty = qty + item.quantity;

            TicketItemTemp itemTpl = new TicketItemTemp();

            // Amount is the paid total; OriginalPriceAmount is the unrounded pre-discount value.
            itemTpl.Amount = AppConvert.ToString(item.totalAmount);
            itemTpl.OriginalPriceAmount = AppConvert.ToString(item.sellPrice * item.quantity + attributeAmount);

            // Supermarket edition: a label, then each guider's name, job number and a designated
            // or non-designated label. Other editions reach the fallback below.
            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket && item.saleGuiderList != null && item.saleGuiderList.Count > 0)
            {
                strGuiders = LocalizeExtensions.Localize("技师：", "PeltaLin.CustomerModule");
                foreach (var guider in item.saleGuiderList)
                {
                    strGuiders += guider.GuiderName + " " + guider.GuiderJobNumber + " " + (guider.GuiderType.ToString() == "DESIGNATED" ? LocalizeExtensions.Localize("指定", "PeltaLin.CustomerModule") : LocalizeExtensions.Localize("非指定", "PeltaLin.CustomerModule")) + "; ";
                }
            }
            // Fallback: each guider's ToString joined with ";", used only while no text has been
            // built yet.
            if (string.IsNullOrEmpty(strGuiders) == true)
            {
                if (item.saleGuiderList?.Any() == true)
                {
                    strGuiders = string.Join(";", item.saleGuiderList.Select(o => o.ToString()).ToArray());
                }
            }

            itemTpl.Guider = strGuiders;

            // Round-trips through the "0.##" format to keep at most two decimals, e.g. 9.999
            // becomes 10.
            itemTpl.Price = Convert.ToDecimal((item.sellPrice).ToString("0.##"));
            // The member price is looked up only when the ticket belongs to a customer and the row
            // has a product; it uses the current customer's category and uid, with null read as 0.
            if (currentTicket.customerUid > 0)
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                if (model.Product != null)
                {
                    itemTpl.CustomerPrice = productRepository.GetProductCustomerPriceNumber(model.Product.uId, CustomerHistoryViewModel.Current.CurrentCustomer.CustomerCategoryUId, CustomerHistoryViewModel.Current.CurrentCustomer.UId) ?? 0;
                }
            }
            itemTpl.ProductName = item.name;
            // discount is treated as a percentage: sellPrice 20 with discount 85 gives 17.
            itemTpl.PromotionPrice = Convert.ToDecimal((item.sellPrice * item.discount / 100).ToString("0.##"));
            itemTpl.TaxFee = item.TaxFee;
            itemTpl.SellPriceWithoutTax = item.SellPriceWithoutTax;
            itemTpl.Qty = AppConvert.ToString(item.quantity);

            if (item.remark != null && !string.IsNullOrEmpty(item.remark.remark))
            {
                strRemark = item.remark.remark;
            }
            else
            {
                strRemark = "";
            }
            // The attribute text from getRemark always starts with its label, and the item's own
            // remark follows it.
            itemTpl.Remark = getRemark(item.ticketItemAttributes) + strRemark;

            itemTpl.ProductAttributeOriginalPrices = getRemark(item.ticketItemAttributes);
            itemTpl.ItemRemark = strRemark;
            // The locally stored item with the same UId wins; when it is missing or has no
            // PackageUid, the row's own value is used, which for combo sub-rows is the header's.
            itemTpl.PackageUid = ticketItems?.FirstOrDefault(o => o.UId == item.uid)?.PackageUid;
            if (string.IsNullOrEmpty(itemTpl.PackageUid))
            {
                itemTpl.PackageUid = item.PackageUid;
            }
            // Same priority for GroupUId, with 0 counted as missing.
            itemTpl.GroupUId = ticketItems?.FirstOrDefault(o => o.UId == item.uid)?.GroupUId ?? 0;
            if (itemTpl.GroupUId == 0)
            {
                itemTpl.GroupUId = model.GroupUId ?? 0;
            }
            itemTpl.ProductUId = item.productUid;
            // A combo sub-row takes the header's quantity; a plain row takes its own quantity.
            itemTpl.Package = new TicketItemPackage() { PromotionComboGroupUId = itemTpl.GroupUId, Qty = packageQty ?? model.Item.quantity };
            itemTpl.productionDate = null;
            itemTpl.shelfLife = null;
            itemTpl.Barcode = model.Product?.barcode;
            itemTpl.TagWeighLogSns = item.tagWeighLogSns;
            tpl.TicketItems.Add(itemTpl);

            // Adds the readable line: name, unit price, quantity, paid total and remark.
            tpl.AddContent(item.name, "", item.sellPrice, item.quantity, item.totalAmount, itemTpl.Remark);
        }

        /// <summary>
        /// Builds a label followed by, for each attribute, its name, "x"+quantity when above 1, and
        /// "(price×quantity)" and ";". Attributes Large with quantity 2 and value "3", and Ice with
        /// no quantity and value "abc", give the label then "Largex2(6);Ice(0)". A null list gives
        /// just the label.
        /// </summary>
        private string getRemark(List<TicketAddRequestModel.TicketItemAttribute> attrs)
        {
            int newRow = 1;
            StringBuilder remarkBuilder = new StringBuilder(LocalizeExtensions.Localize("备注：", "PeltaLin.CustomerModule"));
            if (attrs != null)
            {
                foreach (var attr in attrs)
                {
                    remarkBuilder.Append(attr.attributeName);
                    // newRow is 1, so the multiplier appears only above 1; a null quantity
                    // compares false.
                    if (attr.quantity > newRow)
                    {
                        remarkBuilder.Append("x" + attr.quantity?.ToString("0.##"));
                    }

                    remarkBuilder.Append("(");
                    //解析字符串抛异常 继续执行
                    decimal price = 0;
                    // An unparseable value leaves price at 0 instead of throwing.
                    decimal.TryParse(attr.attributeValue, out price);
                    remarkBuilder.Append(((price) * (attr.quantity ?? 1)).ToString("0.##"));
                    remarkBuilder.Append(")");
                    remarkBuilder.Append(";");
                }

                // Drops the final character, which after at least one attribute is the trailing
                // ";".
                remarkBuilder.Length -= 1;
            }
            return remarkBuilder.ToString();
        }
        #endregion
        #endregion
    }
}
