/*
 * Loads a customer's purchase history into a list of ticket rows, then builds a detailed view of
 * whichever ticket the user picks. The data comes from the customer service in one of two ways.
 * The leisure industry version asks for server-filtered simple details and retries up to three
 * times. Every other version pages through full tickets, using a postback cursor kept between the
 * first search and each "next page" call. ConvertToCustomerTicketViewModel turns raw tickets into
 * numbered rows and wires each row back to RefreshSelect and CheckTicket. Choosing a row sets
 * CurrentTicket, whose setter derives the amount summary, the payment and guider text, and the
 * grouped item list. PrintOrder sends the selected ticket to the printer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using System.Windows;
using PosTouch;
using PostBackParameter = PeltaLin.Domain.Objects.PostBackParameter;
using QueryCustomerHistoryTicketSimpleDetailsResponeModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsResponeModel;
using QueryCustomerHistoryTicketSimpleDetailsRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketSimpleDetailsRequestModel;
using QueryCustomerHistoryTicketRequestModel = PeltaLin.Domain.Objects.QueryCustomerHistoryTicketRequestModel;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PosTouch.P;
using PeltaLin.Infrastructure.Data.Log;
using System.Text;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// View model behind the customer ticket-history page. Bound views read its properties and
    /// invoke its commands, and every property setter raises change notification so those views
    /// refresh.
    /// </summary>
    public class TicketPageViewModel : Bindable
    {
        /// <summary>
        /// Main page window. It is the owner for every message box shown here, and BackCommand
        /// closes it.
        /// </summary>
        public Window window { get; set; }
        /// <summary>
        /// Secondary history window. Only BackHistoryCommand uses it, to close it.
        /// </summary>
        public Window windowHistory { get; set; }
        private long storeId;
        private Customer currentCustomer;
        private TicketEnum ticketEnum;
        private TicketOperateEnum ticketOperateEnum;
        private string searchNo;
        private TicketAddRequestModel.Ticket currentTicket;
        /// <summary>
        /// Store filter options: key 0 means all stores, and every other key is a brother user's Id
        /// mapped to its company name.
        /// </summary>
        private Dictionary<long, string> storesDic;
        private string cashierName;
        private string guidersNames;
        private ObservableCollection<TicketItemViewModel> currentTicketItems;
        private bool isTicket;
        private string petName;
        private string guiderInfo;
        private string ticketAmountDetail;
        private string paymentDetail;
        private bool isNextconsumptionreminder;
        private ObservableCollection<TicketViewModel> ticketListModels;
        private string productName;

        private bool isQueryAllStoreConsume;
        private DateTime startDateTime;
        private DateTime endDateTime;
        private bool isShow;

        //用于存储提取订单明细的参数
        private PostBackParameter _currPostBackParameter = new PostBackParameter();

        /// <summary>
        /// Sets the default query window to the last seven days, from six days back to now. It then
        /// fills the store list and, in the leisure version only, widens the window to six months
        /// and queries at once.
        /// </summary>
        public TicketPageViewModel(Customer customer)
        {
            CurrentCustomer = customer;
            StartDateTime = DateTime.Today.AddDays(-6);
            EndDateTime = DateTime.Now;
            // Pet shops query with the next-consumption-reminder flag on by default.
            if (PosClientContext.IndustryVersion == IndustryVersion.Pet) { IsNextconsumptionreminder = true; }
            StoresDic = new Dictionary<long, string>();
            // Key 0 is the "all stores" entry. A StoreId of 0 turns off store filtering in both
            // query paths.
            StoresDic.Add(0, "全部门店".Localize());
            var brotherUsers = ObjectsContainer.GetObject<IBrotherUserServices>().QueryAllBrotherUsers()?.ToList();
            if (brotherUsers != null && brotherUsers.Count > 0)
            {
                // Brother user ids must be distinct, since Dictionary.Add throws on a repeated
                // key.
                foreach (BrotherUser user in brotherUsers)
                {
                    StoresDic.Add(user.Id, user.Company);
                }
            }
            StoreId = 0;

            // StartDateTime and EndDateTime are reassigned here after StoreId is set, so the
            // immediate leisure query sees the six-month range.
            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                StartDateTime = DateTime.Today.AddMonths(-6);
                EndDateTime = DateTime.Now;
                requestTicketDataHistoryForLeisure();
            }

        }

        public bool IsIndustryVersionPet
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.Pet;
            }
        }

        public long StoreId
        {
            get { return storeId; }
            set
            {
                storeId = value;
                RaiseNotifyPropertyChanged("StoreId");
            }
        }

        public Customer CurrentCustomer
        {
            get { return currentCustomer; }
            set
            {
                currentCustomer = value;
                RaiseNotifyPropertyChanged("CurrentCustomer");
            }
        }

        public TicketEnum TicketEnum
        {
            get { return ticketEnum; }
            set
            {
                ticketEnum = value;
                RaiseNotifyPropertyChanged("TicketEnum");
            }
        }

        public TicketOperateEnum TicketOperateEnum
        {
            get
            {
                return ticketOperateEnum;
            }
            set
            {
                ticketOperateEnum = value;
                RaiseNotifyPropertyChanged("TicketOperateEnum");
            }
        }

        public string SearchNo
        {
            get { return searchNo; }
            set
            {
                searchNo = value;
                RaiseNotifyPropertyChanged("SearchNo");
            }
        }

        /// <summary>
        /// Reads the system setting on every get and compares it to "1". The CurrentTicket setter
        /// raises this property's change so views re-read it for each newly selected ticket.
        /// </summary>
        public bool IsProductForTotalAmount
        {
            get
            {
                return ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.是否为零售系统, "1");
            }
        }

        /// <summary>
        /// Fresh (first-page) search for every non-leisure version. The server returns one page of
        /// tickets, and store and ticket-number filters are then applied in memory to that page
        /// only.
        /// </summary>
        private void requestTicketDataHistory()
        {
            // Assigning null through the setter clears the selected ticket. Because the setter
            // returns early on null, the other detail properties keep their previous text.
            CurrentTicket = new TicketAddRequestModel.Ticket();
            CurrentTicket = null;
            // A null cursor asks the server for the first page.
            _currPostBackParameter = null;
            var msg = "";
            var requestModel = new QueryCustomerHistoryTicketRequestModel();
            requestModel.startTime = StartDateTime;
            // EndDateTime returns only the date part, so one day is added to include all of the
            // end day: an end of today is sent as tomorrow at midnight.
            requestModel.endTime = EndDateTime.AddDays(1);
            requestModel.customerUid = CurrentCustomer.UId;
            // The flag is sent as 0 when IsQueryAllStoreConsume is checked and 1 when it is not.
            requestModel.queryAllStoreConsume = IsQueryAllStoreConsume ? 0 : 1;
            requestModel.postBackParameter = _currPostBackParameter;
            requestModel.productName = ProductName;
            requestModel.queryFromTicketnextconsumptionreminder = IsNextconsumptionreminder ? 1 : 0;
            List<TicketViewModel> allModels = new List<TicketViewModel>();
            // LockForWPF runs the delegate under a waiting message, and its boolean result decides
            // whether the error branch runs. The delegate returns true only when the service left
            // msg empty.
            if (!WaitingWorkerThread.LockForWPF("正在查询历史单据，请稍后...".Localize(), () =>
            {
                var result = ObjectsContainer.GetObject<ICustomerServices>().GetCustomerTicketHistory(requestModel, out msg);
                List<TicketAddRequestModel.Ticket> Tickets = result?.result;
                // The list is replaced with an empty collection before conversion. Row numbering
                // therefore restarts at 1, and an empty result clears the previous rows.
                TicketListModels = new ObservableCollection<TicketViewModel>();
                if (Tickets != null && Tickets.Any())
                {
                    // The cursor is stored only when this page has tickets. Otherwise it stays
                    // null from the reset above.
                    _currPostBackParameter = result?.postBackParameter;

                    if (StoreId != 0)
                    {
                        Tickets = Tickets.Where(o => o.userId == StoreId).ToList();
                    }
                    if (!string.IsNullOrEmpty(SearchNo))
                    {
                        // Ticket numbers are matched by substring, case-sensitively, within the
                        // current page.
                        Tickets = Tickets.Where(o => o.sn.Contains(SearchNo)).ToList();
                    }
                    ConvertToCustomerTicketViewModel(Tickets, out allModels);
                }
                return string.IsNullOrEmpty(msg);
            }))
            {
                MessageBox.Show(Window.GetWindow(window), msg, "提醒".Localize());
                return;
            }
            // Rows are only swapped in when conversion produced some. Otherwise the empty
            // collection set inside the delegate remains.
            if (allModels.Any())
            {
                TicketListModels = new ObservableCollection<TicketViewModel>(allModels);
            }
        }

        /// <summary>
        /// Leisure-version search. Store and ticket-number filters are sent to the server instead
        /// of applied locally. The search is refused for the rest of the day once three attempts in
        /// a row have failed.
        /// </summary>
        private void requestTicketDataHistoryForLeisure()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // A missing or unparseable block date defaults to yesterday, which never equals today,
            // so the query proceeds.
            if (!DateTime.TryParse(systemSettingRepository.GetValue(SystemSettingKey.禁止查询日期, ""), out DateTime LastDate))
                LastDate = System.DateTime.Now.AddDays(-1);
            // The stored block date is written as a date at midnight, so it matches Now.Date only
            // on the same calendar day it was saved.
            if (LastDate == System.DateTime.Now.Date)
            {
                MessageBox.Show(Window.GetWindow(window), "该会员历史数据查询超量，请隔天再试！".Localize(), "提醒".Localize());
                return;
            }
            CurrentTicket = new TicketAddRequestModel.Ticket();
            CurrentTicket = null;
            _currPostBackParameter = null;
            var msg = "";
            var requestModel = new QueryCustomerHistoryTicketSimpleDetailsRequestModel();

            requestModel.startTime = StartDateTime;
            requestModel.endTime = EndDateTime.AddDays(1);
            // Unlike the non-leisure path, a missing customer is sent as uid 0 rather than
            // dereferenced.
            requestModel.customerUid = CurrentCustomer?.UId ?? 0;
            requestModel.queryAllStoreConsume = IsQueryAllStoreConsume ? 0 : 1;
            if (StoreId != 0)
            {
                // The server expects int ids, so the long StoreId is narrowed with
                // Convert.ToInt32.
                List<int> userIds = new List<int>() { Convert.ToInt32(StoreId) };
                requestModel.specifyUserIds = userIds;
            }
            if (!string.IsNullOrEmpty(SearchNo))
            {
                // Input containing "#" is treated as a table card number with every "#" removed,
                // so "#12" searches table card "12". Otherwise the input is an exact ticket
                // number.
                if (SearchNo.Contains("#"))
                {
                    requestModel.tableCardNo = SearchNo.Replace("#", "");
                }
                else
                {
                    requestModel.ticketSn = SearchNo;
                }
            }
            QueryCustomerHistoryTicketSimpleDetailsResponeModel result = null;
            List<TicketViewModel> allModels = new List<TicketViewModel>();
            if (!WaitingWorkerThread.LockForWPF("正在查询历史单据，请稍后...".Localize(), () =>
            {
                var customerServices = ObjectsContainer.GetObject<ICustomerServices>();

                // Up to three attempts. The loop stops at the first response whose Status is
                // Success.
                for (var i = 0; i < 3; i++)
                {
                    result = customerServices.GetCustomerTicketSimpleDetailsHistory(requestModel, out msg);
                    if (result?.Status == ResponseStatus.Success) break;
                    // After the third failure the user is told to try tomorrow, and today's date
                    // is saved as the block date that the check above compares against.
                    if (i == 2)
                    {
                        MessageBox.Show(Window.GetWindow(window), "该会员历史数据查询超量，请隔天再试！".Localize(), "提醒".Localize());
                        systemSettingRepository.Set(SystemSettingKey.禁止查询日期, DateTime.Now.Date.ToString(), "会员消费记录禁止查询时间".Localize());
                    }

                }
                // The list is replaced only on success. A failed search leaves the previous rows
                // on screen.
                if (result?.Status == ResponseStatus.Success)
                {
                    TicketListModels = new ObservableCollection<TicketViewModel>();
                    List<TicketAddRequestModel.Ticket> Tickets = result?.data;
                    if (Tickets != null)
                    {
                        ConvertToCustomerTicketViewModel(Tickets, out allModels);
                    }
                }

                // The error box below depends only on msg, so a failed status with an empty msg
                // shows no extra message.
                return string.IsNullOrEmpty(msg);
            }))
            {
                MessageBox.Show(Window.GetWindow(window), msg, "提醒".Localize());
                return;
            }
            if (allModels.Any())
            {
                TicketListModels = new ObservableCollection<TicketViewModel>(allModels);
            }
        }

        /// <summary>
        /// Appends the next page of a non-leisure search, using the cursor saved by the previous
        /// call. It expects TicketListModels to exist already, which means a search must have run
        /// first. Unlike the first page, store and ticket-number filters are not applied here.
        /// </summary>
        public void queryNextTicketDataHistory()
        {
            var msg = "";
            var requestModel = new QueryCustomerHistoryTicketRequestModel();
            requestModel.startTime = StartDateTime;
            requestModel.endTime = EndDateTime.AddDays(1);
            requestModel.customerUid = CurrentCustomer.UId;
            requestModel.queryAllStoreConsume = IsQueryAllStoreConsume ? 0 : 1;
            requestModel.postBackParameter = _currPostBackParameter;
            requestModel.productName = ProductName;
            requestModel.queryFromTicketnextconsumptionreminder = IsNextconsumptionreminder ? 1 : 0;
            List<TicketViewModel> allModels = new List<TicketViewModel>();
            if (!WaitingWorkerThread.LockForWPF("正在查询历史单据，请稍后...".Localize(), () =>
            {
                var result = ObjectsContainer.GetObject<ICustomerServices>().GetCustomerTicketHistory(requestModel, out msg);
                List<TicketAddRequestModel.Ticket> Tickets = result?.result;
                // The cursor is overwritten even when the page is empty, so the server's latest
                // cursor, possibly null, is what the next call sends.
                _currPostBackParameter = result?.postBackParameter;
                if (Tickets != null)
                {
                    ConvertToCustomerTicketViewModel(Tickets, out allModels);
                }
                return string.IsNullOrEmpty(msg);
            }))
            {
                MessageBox.Show(Window.GetWindow(window), msg, "提醒".Localize());
                return;
            }
            // New rows are added to the existing collection rather than replacing it. Because
            // conversion continues numbering from the current count, rows keep running numbers
            // across pages.
            if (allModels.Any())
            {
                foreach (TicketViewModel ticketViewModel in allModels)
                {
                    TicketListModels.Add(ticketViewModel);
                }
            }
        }

        /// <summary>
        /// Builds one display row per ticket, with its running number, store name, cashier,
        /// de-duplicated guider names, payment method names and card-payment subtotals. Each row
        /// gets callbacks into this view model for clearing the selection and for choosing a
        /// ticket.
        /// </summary>
        private void ConvertToCustomerTicketViewModel(List<TicketAddRequestModel.Ticket> tickets, out List<TicketViewModel> allModels)
        {
            allModels = new List<TicketViewModel>();
            // A null or empty list yields an empty output list, so callers can always test
            // allModels.Any().
            if (tickets == null || !tickets.Any())
            {
                return;
            }
            List<Cashier> allCashiers = ObjectsContainer.GetObject<ICashierRepository>().GetAllCashier();
            var allPayMethods = ObjectsContainer.GetObject<IPaymentRepository>().GetAllPayments(true, true, false);
            // Numbering starts after the rows already shown: with 20 rows listed, the first new
            // row gets No 21.
            int no = TicketListModels?.Count ?? 0;
            foreach (var ticket in tickets)
            {
                var mode = new TicketViewModel(ticket);
                // Rows call RefreshSelect to clear IsSelect on every listed row, and CheckTicket
                // to push their ticket into CurrentTicket.
                mode.RefreshSelect = RefreshSelect;
                mode.Check = CheckTicket;
                mode.No = ++no;
                string storeName = "";
                // A userId not in StoresDic leaves storeName null, so StoreName is null rather
                // than empty.
                StoresDic.TryGetValue(Convert.ToInt64(ticket.userId), out storeName);
                mode.StoreName = storeName;
                var cashier = allCashiers.Find(o => o.UId == ticket.cashierUid);
                mode.CashierName = cashier?.Name;
                List<string> guiders = new List<string>();
                List<long> users = new List<long>();
                // Guiders are de-duplicated by uid, first at ticket level and then across every
                // item. The first name seen for a uid wins, and order of first appearance is kept.
                if (ticket.saleGuiderList != null)
                foreach (var item in ticket.saleGuiderList)
                {
                    if (!users.Contains(item.GuiderUid))
                    {
                        users.Add(item.GuiderUid);
                        guiders.Add(item.GuiderName);
                    }
                }
                if (ticket.ticketItems != null && ticket.ticketItems.Count > 0)
                {
                    foreach (var item in ticket.ticketItems)
                    {
                        if (item.saleGuiderList != null)
                        {
                            foreach (var item2 in item?.saleGuiderList)
                            {
                                if (!users.Contains(item2.GuiderUid))
                                {
                                    users.Add(item2.GuiderUid);
                                    guiders.Add(item2.GuiderName);
                                }
                            }
                        }
                    }
                }
                // GuidersNames is left at the row's default when no guider was found.
                if (guiders.Count > 0)
                {
                    mode.GuidersNames = string.Join("、", guiders);
                }
                if (ticket.ticketpayments != null && ticket.ticketpayments.Count > 0)
                {
                    List<string> payNames = new List<string>();
                    foreach (TicketAddRequestModel.TicketPayment payment in ticket.ticketpayments)
                    {
                        // Payment codes missing from the local payment list yield an empty name.
                        // Such payments add to neither card subtotal and are left out of the
                        // joined names.
                        var result = allPayMethods.Where(o => o.PayMethodCode == payment.payMethodCode)?.FirstOrDefault()?.PayName ?? "";
                        // Payments whose name equals the localized "次卡" add to PayCardAmount.
                        // Those named "储值卡", "购物卡" or "预付卡" add to CardPayAmount. Any other named
                        // method is only listed. For example, two payments of 30 and 20 under
                        // "储值卡" give a CardPayAmount of 50.
                        if (result == "次卡".Localize())
                        {
                            mode.PayCardAmount += payment.amount;
                        }
                        else if (result == "储值卡".Localize() || result == "购物卡".Localize() || result == "预付卡".Localize())
                        {
                            mode.CardPayAmount += payment.amount;
                        }
                        if (!string.IsNullOrEmpty(result))
                        {
                            payNames.Add(result);
                        }
                    }
                    if (payNames.Count > 0)
                    {
                        mode.PayMethodName = string.Join(",", payNames);
                    }
                }
                allModels.Add(mode);
            }
        }

        /// <summary>
        /// Selected ticket. Setting it to a non-null ticket recomputes all the detail text and the
        /// item list before CurrentTicket change is raised.
        /// </summary>
        public TicketAddRequestModel.Ticket CurrentTicket
        {
            get
            {
                return currentTicket;
            }
            set
            {
                // Null clears only the ticket itself. Amount, payment, guider and item properties
                // keep the values from the previously selected ticket.
                if (value == null)
                {
                    currentTicket = value;
                    RaiseNotifyPropertyChanged("CurrentTicket");
                    return;
                }
                // totalAmount is the sum of sellPrice times quantity. Discount is that gross minus
                // each item's totalAmount: an item at 10 with quantity 3 and a total of 25 adds 30
                // and 5.
                decimal totalAmount = 0, discount = 0;
                PetName = string.Empty;
                // GuiderInfo is updated only when the ticket has guiders, so a ticket without any
                // keeps the previous ticket's text.
                if (value.saleGuiderList?.Any() == true)
                    GuiderInfo = string.Join("、", value.saleGuiderList.Select(o => o.GuiderName + " " + o.GuiderJobNumber).ToArray());
                if (value.ticketItems != null && value.ticketItems.Count > 0)
                {
                    for (int i = 0; i < value.ticketItems.Count; i++)
                    {
                        // The incoming ticket's items are renumbered in place, starting at 1.
                        value.ticketItems[i].ID = i + 1;
                        totalAmount += value.ticketItems[i].sellPrice * value.ticketItems[i].quantity;
                        discount += value.ticketItems[i].sellPrice * value.ticketItems[i].quantity - value.ticketItems[i].totalAmount;

                        // Each pet name is prepended with the separator "、". The leading one is
                        // removed after the loop.
                        if (!string.IsNullOrEmpty(value.ticketItems[i].ticketItemNextConsumptionReminder?.petName)) PetName += "、" + value.ticketItems[i].ticketItemNextConsumptionReminder?.petName;
                    }
                }
                // The summary reads gross, minus discount, plus service fee, plus tax fee, equals
                // order total. The discount, fee and tax parts appear only when non-zero.
                TicketAmountDetail = string.Format("商品总额 ￥{0:F2}".Localize(), totalAmount);
                if (discount != 0)
                {
                    TicketAmountDetail += string.Format(" - 折扣 ￥{0:F2}".Localize(), discount);
                }
                if ((value?.serviceFee ?? 0) != 0)
                {
                    TicketAmountDetail += string.Format(" + 服务费 ￥{0:F2}".Localize(), value.serviceFee);
                }
                if ((value?.taxFee ?? 0) != 0)
                {
                    TicketAmountDetail += string.Format(" + 税费 ￥{0:F2}".Localize(), value.taxFee);
                }
                // The final figure is the ticket's own totalAmount, not a sum of the parts above.
                TicketAmountDetail += string.Format(" = 订单总金额 ￥{0:F2}".Localize(), value.totalAmount);
                List<string> paymentStr = new List<string>();
                // PaymentDetail is rebuilt only when the payment list exists. Zero-amount payments
                // are skipped and the rest are joined with "+".
                if (value.ticketpayments != null)
                {
                    foreach (var item in value.ticketpayments)
                    {
                        if (item.amount != 0) paymentStr.Add(string.Format("{0} ￥{1:F2}", item.payMethod, item.amount));
                    }
                    PaymentDetail = string.Join("+", paymentStr.ToArray());
                }
                // The field must be assigned before the cashier and guider lookups below, because
                // they read the CurrentTicket getter.
                currentTicket = value;
                if (!string.IsNullOrEmpty(PetName)) PetName = PetName.Substring(1);
                // Items sharing a PROMOTION_COMBO discount rule are grouped under one synthetic
                // combo row, and all other items get their own row. CurrentTicketItems is replaced
                // only when the ticket has items, so a ticket without items keeps the previous
                // list.
                if (value?.ticketItems?.Any() == true)
                {
                    var ticketItems = new List<TicketItemViewModel>();
                    var promotionComboRepository = ObjectsContainer.GetObject<IPromotionComboRepository>();
                    var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                    var promotionComboGroups = promotionComboRepository.GetPromotionComboGroup(true);
                    var promotionCombos = promotionComboRepository.GetAllPromotionCombos(); //获取所有套餐价格设置
                    var allProducts = productRepository.GetPoductList();
                    // One counter numbers combo parents and standalone items together. Sub-rows
                    // under a combo do not consume a number.
                    var count = 0;
                    foreach (var item in value?.ticketItems)
                    {
                        var discountDetail = item?.discountDetails?.FirstOrDefault(o => o.discountType == "PROMOTION_COMBO");
                        if (discountDetail != null)
                        {
                            // An existing parent with the same discount rule means this item joins
                            // that combo as a sub-row.
                            var ticketItem = ticketItems?.FirstOrDefault(o => o.discountRuleUid == discountDetail.discountRuleUid);

                            //获取商品的属性1和属性2
                            var product = allProducts.FirstOrDefault(o => o.uId == item.productUid);
                            // Only supermarket and apparel versions copy product attributes onto
                            // the item, and the copy mutates the ticket item itself.
                            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket || PosClientContext.IndustryVersion == IndustryVersion.Apparel)
                            {
                                item.productAttribute1 = product?.attribute1;
                                item.productAttribute2 = product?.attribute2;
                            }
                            if (ticketItem == null)
                            {
                                count++;
                                // The combo's name and price come from the combo group. The
                                // per-combo quantity of this product comes from the combo price
                                // settings.
                                var combo = promotionComboGroups?.FirstOrDefault(o => o.promotionRuleUId == discountDetail.discountRuleUid); //选中套餐ID
                                var promotioncombo = promotionCombos?.FirstOrDefault(o => o.PromotionRuleUId == discountDetail.discountRuleUid && o.ProductUId == item.productUid); //选中的套餐商品信息
                                // Combo count is item quantity divided by the product's quantity
                                // per combo: 4 units at 2 per combo give 2. When no price setting
                                // matches, the count is 1, and the row total is combo price times
                                // that count.
                                var newTicketItem = new TicketAddRequestModel.TicketItem()
                                {
                                    name = combo?.comboName,
                                    quantity = item.quantity / promotioncombo?.ProductQuantity ?? 1, //套餐数量
                                    sellPrice = (combo?.comboPrice ?? 0),//套餐价格
                                };
                                newTicketItem.totalAmount = newTicketItem.sellPrice * newTicketItem.quantity;
                                ticketItem = new TicketItemViewModel(newTicketItem);
                                ticketItem.Id = count;
                                ticketItem.discountRuleUid = discountDetail.discountRuleUid;
                                // The first item of a combo becomes the parent's first sub-row.
                                // Later items with the same rule are appended to the same list.
                                var subTicketItem = new TicketItemViewModel(item);
                                subTicketItem.Product = product;
                                ticketItem.TicketItemsSub = new List<TicketItemViewModel> { subTicketItem };
                                ticketItems?.Add(ticketItem);
                            }
                            else
                            {
                                var subTicketItem = new TicketItemViewModel(item);
                                subTicketItem.Product = product;
                                ticketItem.TicketItemsSub.Add(subTicketItem);
                            }
                        }
                        else
                        {
                            count++;

                            var product = allProducts.FirstOrDefault(o => o.uId == item.productUid);
                            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket || PosClientContext.IndustryVersion == IndustryVersion.Apparel)
                            {
                                item.productAttribute1 = product?.attribute1;
                                item.productAttribute2 = product?.attribute2;
                            }

                            var ticketItemViewModel = new TicketItemViewModel(item);
                            ticketItemViewModel.Id = count;
                            ticketItemViewModel.Product = product;
                            ticketItems.Add(ticketItemViewModel);
                        }

                    }
                    CurrentTicketItems = new ObservableCollection<TicketItemViewModel>(ticketItems);
                }
                // An unknown cashier uid yields "()" as the cashier name, because both parts are
                // null.
                var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetAllCashier().Find(o => o.UId == CurrentTicket.cashierUid);
                CashierName = cashier?.Name + "(" + cashier?.JobNumber + ")";
                var guiderRepository = ObjectsContainer.GetObject<IGuiderRepository>();
                var guiders = new List<string>();
                // Guiders are looked up locally by uid and shown as "name(job number)". Unknown
                // uids are skipped, and repeated display strings are listed once.
                if (CurrentTicket.saleGuiderList != null)
                {
                    foreach (var item in CurrentTicket?.saleGuiderList)
                    {
                        var guider = guiderRepository.GetGuiderByUId(item.GuiderUid);
                        if (guider != null && !guiders.Contains(guider.Name + "(" + guider.JobNumber + ")"))
                        {
                            guiders.Add(guider.Name + "(" + guider.JobNumber + ")");
                        }
                    }
                }
                // GuidersNames is reset first, so a ticket without guiders clears the previous
                // ticket's value.
                GuidersNames = null;
                if (guiders.Count > 0)
                {
                    GuidersNames = string.Join("、", guiders);
                }
                // IsProductForTotalAmount is raised along with CurrentTicket so views bound to it
                // re-read the setting for each selected ticket.
                RaiseNotifyPropertyChanged("IsProductForTotalAmount");
                RaiseNotifyPropertyChanged("CurrentTicket");
            }
        }

        public Dictionary<long, string> StoresDic
        {
            get
            {
                return storesDic;
            }
            set
            {
                storesDic = value;
                RaiseNotifyPropertyChanged("StoresDic");
            }
        }

        public string CashierName
        {
            get
            {
                return cashierName;
            }
            set
            {
                cashierName = value;
                RaiseNotifyPropertyChanged("CashierName");
            }
        }

        public string GuidersNames
        {
            get
            {
                return guidersNames;
            }
            set
            {
                guidersNames = value;
                RaiseNotifyPropertyChanged("GuidersNames");
            }
        }

        public ObservableCollection<TicketItemViewModel> CurrentTicketItems
        {
            get
            {
                return currentTicketItems;
            }
            set
            {
                currentTicketItems = value;
                RaiseNotifyPropertyChanged("CurrentTicketItems");
            }
        }

        public bool IsTicket
        {
            get
            {
                return isTicket;
            }
            set
            {
                isTicket = value;
                RaiseNotifyPropertyChanged("IsTicket");
                // The first switch to the ticket view runs a search. Later switches reuse the
                // loaded list, because TicketListModels is no longer null.
                if (isTicket && TicketListModels == null)
                {
                    SearchCommand.Execute(null);
                }

            }
        }

        /// <summary>
        /// Derived from PetName and the industry version, so the PetName setter raises its change
        /// too.
        /// </summary>
        public bool IsShowPetName
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.Pet && !string.IsNullOrEmpty(PetName);
            }
        }

        public string PetName
        {
            get
            {
                return petName;
            }
            set
            {
                petName = value;
                RaiseNotifyPropertyChanged("PetName");
                RaiseNotifyPropertyChanged("IsShowPetName");
            }
        }

        public string GuiderInfo
        {
            get
            {
                return guiderInfo;
            }
            set
            {
                guiderInfo = value;
                RaiseNotifyPropertyChanged("GuiderInfo");
            }
        }

        public string TicketAmountDetail
        {
            get
            {
                return ticketAmountDetail;
            }
            set
            {
                ticketAmountDetail = value;
                RaiseNotifyPropertyChanged("TicketAmountDetail");
            }
        }

        public string PaymentDetail
        {
            get
            {
                return paymentDetail;
            }
            set
            {
                paymentDetail = value;
                RaiseNotifyPropertyChanged("PaymentDetail");
            }
        }

        public bool IsNextconsumptionreminder
        {
            get
            {
                return isNextconsumptionreminder;
            }
            set
            {
                isNextconsumptionreminder = value;
                RaiseNotifyPropertyChanged("IsNextconsumptionreminder");
            }
        }

        public ObservableCollection<TicketViewModel> TicketListModels
        {
            get
            {
                return ticketListModels;
            }
            set
            {
                ticketListModels = value;
                RaiseNotifyPropertyChanged("TicketListModels");
            }
        }

        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }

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
        /// The getter clamps the stored value to between one year ago and today (both at midnight).
        /// A stored value inside that range is returned with its time of day.
        /// </summary>
        public DateTime StartDateTime
        {
            get
            {
                if (DateTime.Now.AddYears(-1).Date > startDateTime.Date)
                {
                    return DateTime.Now.AddYears(-1).Date;
                }
                if (startDateTime.Date > DateTime.Now.Date)
                {
                    return DateTime.Now.Date;
                }
                return startDateTime;
            }
            set
            {
                startDateTime = value;
                RaiseNotifyPropertyChanged("StartDateTime");
            }
        }
        /// <summary>
        /// Same clamp as StartDateTime, except an in-range value is returned as its date only. This
        /// is why each request adds one day to the end.
        /// </summary>
        public DateTime EndDateTime
        {
            get
            {
                if (DateTime.Now.AddYears(-1).Date > endDateTime.Date)
                {
                    return DateTime.Now.AddYears(-1).Date;
                }
                if (endDateTime.Date > DateTime.Now.Date)
                {
                    return DateTime.Now.Date;
                }
                return endDateTime.Date;
            }
            set
            {
                endDateTime = value;
                RaiseNotifyPropertyChanged("EndDateTime");
            }
        }

        #region 命令
        /// <summary>
        /// Closes the main window with a false dialog result. WPF accepts a DialogResult only on a
        /// window opened with ShowDialog.
        /// </summary>
        public IViewCommand BackCommand
        {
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

        public IViewCommand BackHistoryCommand
        {
            get
            {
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
        /// Rejects a start after the end, comparing the clamped getters, then runs the query path
        /// for the current industry version.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (StartDateTime > EndDateTime)
                    {
                        MessageBox.Show(Window.GetWindow(window), "起始日期大于结束日期,请重新选择！".Localize(), "提醒".Localize());
                        return;
                    }
                    if (PosClientContext.IndustryVersion != IndustryVersion.Leisure)
                    {
                        requestTicketDataHistory();
                    }
                    else
                    {
                        requestTicketDataHistoryForLeisure();
                    }
                });
            }
        }

        public bool IsShow
        {
            get
            {
                return isShow;
            }
            set
            {
                isShow = value;
                RaiseNotifyPropertyChanged("IsShow");
            }
        }
        /// <summary>
        /// Toggles IsShow, so invoking it twice restores the original state.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    IsShow = !IsShow;
                });
            }
        }

        public IViewCommand DateSelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The command parameter picks the start: "One" is today, "Three" is three days
                    // back, "Week" is seven days back, and "Month" is one calendar month back. Any
                    // other value leaves the start unchanged.
                    switch (obj.ToString())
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
                    // The end is reset to now for every parameter, including unrecognized ones.
                    EndDateTime = DateTime.Now;
                });
            }
        }

        /// <summary>
        /// Prints the selected ticket after a confirmation. Every item becomes a template line, and
        /// the whole ticket is sent to the cashier printer queue. Any exception during building or
        /// printing is logged rather than shown.
        /// </summary>
        public IViewCommand PrintOrder
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (currentTicket == null)
                    {
                        MessageBox.Show(Window.GetWindow(window), "请先选择单据！".Localize(), "提醒".Localize());
                        return;
                    }
                    if (MessageBox.OKCancelShow(Window.GetWindow(window), "确认打印订单".Localize(), "系统提示".Localize(), "打印".Localize(), "取消".Localize()) == MessageBoxResult.OK)
                    {
                        try
                        {
                            decimal totalQty = 0;
                            TicketTemp pin = TicketTemp.GetTemplate(true);
                            decimal originalPrice = 0;
                            decimal totalOriginalPriceAmount = 0;
                            // Accumulates total quantity and a total "original price" amount over
                            // all items, and builds one print line per item.
                            foreach (TicketAddRequestModel.TicketItem item in currentTicket.ticketItems)
                            {
                                originalPrice = item.GetProductAttributeOriginalPrice(item.quantity);
                                // Each item's original amount is sellPrice times quantity plus the
                                // attribute surcharge, rounded to two places with midpoint away
                                // from zero before summing: 2.345 becomes 2.35.
                                totalOriginalPriceAmount += Math.Round(item.sellPrice * item.quantity + originalPrice, 2, MidpointRounding.AwayFromZero);
                                totalQty += item.quantity;
                                TicketItemTemp ticketItemTemp = new TicketItemTemp
                                {
                                    Amount = AppConvert.ToString(item.totalAmount),
                                    OriginalPriceAmount = AppConvert.ToString(item.sellPrice * item.quantity + originalPrice)
                                };
                                string guider = "";
                                // Only the leisure version prints guiders. Each shows name, job
                                // number and whether the type is "DESIGNATED", and entries are
                                // separated by "; ".
                                if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                                {
                                    if (item.saleGuiderList != null && item.saleGuiderList.Count > 0)
                                    {
                                        guider = "技师：".Localize();
                                        foreach (var customerguider in item.saleGuiderList)
                                        {
                                            guider += customerguider.GuiderName + " " + customerguider.GuiderJobNumber + " " + (customerguider.GuiderType.ToString() == "DESIGNATED" ? "指定".Localize() : "非指定".Localize()) + "; ";
                                        }
                                    }
                                }
                                ticketItemTemp.Guider = guider;

                                // Formatting with "0.##" and parsing back rounds the price to at
                                // most two decimals.
                                ticketItemTemp.Price = Convert.ToDecimal(item.sellPrice.ToString("0.##"));
                                // A member price is looked up only for tickets tied to a customer
                                // and products found locally. It uses currentCustomer's category
                                // and uid.
                                if (currentTicket.customerUid > 0)
                                {
                                    var _productRepository = ObjectsContainer.GetObject<IProductRepository>();
                                    var _productbar = _productRepository.GetProductByUId(item.productUid);
                                    if (_productbar != null)
                                    ticketItemTemp.CustomerPrice = _productRepository.GetProductCustomerPriceNumber(_productbar.uId, currentCustomer.CustomerCategoryUId, currentCustomer.UId) ?? 0;
                                }
                                ticketItemTemp.ProductName = item.name;
                                // Promotion price treats discount as a percentage: a sellPrice of
                                // 20 with a discount of 85 gives 17.
                                ticketItemTemp.PromotionPrice = Convert.ToDecimal((item.sellPrice * (item.discount) / 100).ToString("0.##"));
                                ticketItemTemp.TaxFee = item.TaxFee;
                                ticketItemTemp.SellPriceWithoutTax = item.SellPriceWithoutTax;
                                ticketItemTemp.Qty = AppConvert.ToString(item.quantity);
                                string tmpRemark;
                                // Missing or empty item remarks become an empty string, so
                                // concatenation below never adds "null".
                                if (item.remark != null && !string.IsNullOrEmpty(item.remark.remark))
                                {
                                    tmpRemark = item.remark.remark;
                                }
                                else
                                {
                                    tmpRemark = "";
                                }

                                //设置商品属性信息打印
                                #region 商品属性信息打印
                                ticketItemTemp.Remark = getRemark(item.ticketItemAttributes) + tmpRemark;
                                // The attribute summary is stored on its own as well as combined
                                // with the item remark above.
                                ticketItemTemp.ProductAttributeOriginalPrices = getRemark(item.ticketItemAttributes);
                                ticketItemTemp.ItemRemark = tmpRemark;
                                ticketItemTemp.PackageUid = item.PackageUid;
                                ticketItemTemp.productionDate = null;
                                ticketItemTemp.shelfLife = null;
                                #endregion
                                pin.TicketItems.Add(ticketItemTemp);
                                // The plain content line repeats the name, price, quantity and
                                // total alongside the full remark.
                                pin.AddContent(item.name, "", item.sellPrice, item.quantity, item.totalAmount, ticketItemTemp.Remark);

                            }
                            // The header uses an empty Cashier, the ticket's number, date, remark,
                            // discount and points, the summed original amount, and no payments.
                            pin.SetTemplate(new Cashier(), currentCustomer, currentCustomer == null ? currentTicket.totalAmount : currentTicket.totalAmount, "", currentTicket.remark, "", "", "", currentTicket.sn, "会员消费历史订单".Localize(), totalOriginalPriceAmount, currentTicket.discount, 0, 0,
                                GlobalProperty.TicketPrintSize, "", 0, 0, currentTicket.datetime, null, currentTicket.customerPoint, 0, 0, 0, new List<TicketPayment>());
                            ((BaseTemp)pin).SetDataAdapter(currentTicket);
                            // The ticket's discount details are passed straight to the template.
                            pin.DiscountDetails = currentTicket.discountDetails;
                            ((BaseTemp)pin).RestaurantAreaUid = currentTicket.ticketOnTable?.tableAreaUid;
                            // Queues the built template with the application printer. The template
                            // is cleared right after queuing.
                            AppPrinter.getAppPrinter().AddCashierTicketItem("", pin, false, "", "", null, 0, true);
                            ((BaseTemp)pin).ClearTemplate();
                        }
                        catch (Exception ex)
                        {
                            // Print failures are only logged with the full exception text. The
                            // user sees no message.
                            LoggerFactory.GetLogger().ErrorAsync("【会员历史销售单据】打印出错：".Localize() + ex.ToString());
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Builds the remark text from a localized prefix and, for each attribute, its name, an "x"
        /// multiplier when quantity exceeds 1, and the value times quantity in parentheses. Entries
        /// are joined with ";". For example, name "Ice", quantity 2 and value "1.5" give
        /// "Icex2(3)".
        /// </summary>
        private string getRemark(List<TicketAddRequestModel.TicketItemAttribute> attrs)
        {
            int i = 1;
            StringBuilder s = new StringBuilder("备注：".Localize());
            if (attrs != null)
            {
                foreach (var tmpTicketItemAttribute in attrs)
                {
                    s.Append(tmpTicketItemAttribute.attributeName);
                    // A null quantity compares false here, so no multiplier is printed. The
                    // multiplication below then treats it as 1.
                    if (tmpTicketItemAttribute.quantity > i)
                    {
                        s.Append("x" + tmpTicketItemAttribute.quantity?.ToString("0.##"));
                    }
                    s.Append("(");
                    decimal attrvalue;
                    // An unparseable attribute value parses to 0, so its amount prints as "0".
                    decimal.TryParse(tmpTicketItemAttribute.attributeValue, out attrvalue);
                    s.Append((attrvalue * (tmpTicketItemAttribute.quantity ?? 1)).ToString("0.##"));
                    s.Append(")");
                    s.Append(";");
                }
                // Removes the trailing ";" written after the last attribute.
                s.Length -= 1;
            }
            return s.ToString();
        }

        /// <summary>
        /// Callback given to every row: it clears IsSelect on all listed rows.
        /// </summary>
        private void RefreshSelect()
        {
            if (TicketListModels != null && TicketListModels.Any())
            {
                foreach (var item in TicketListModels)
                {
                    item.IsSelect = false;
                }
            }
        }

        /// <summary>
        /// Callback given to every row: it routes the row's ticket through the CurrentTicket
        /// setter, which rebuilds all the detail properties.
        /// </summary>
        private void CheckTicket(TicketAddRequestModel.Ticket ticket)
        {
            CurrentTicket = ticket;
        }

        #endregion
    }
}
