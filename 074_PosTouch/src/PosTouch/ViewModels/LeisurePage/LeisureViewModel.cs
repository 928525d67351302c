/*
 * Drives a board of pending (held) orders: it loads them from the pending-order repository,
 * filters them by search text, and lets the user open one back into the shopping cart, delete one,
 * or merge several into one ticket and pay for it. LeisureViewModel holds the full list and a
 * filtered, bindable copy, and swaps the header view model between normal, merge and delete modes;
 * each mode change also resets every card's action type and selection. OrderViemModel wraps one
 * pending order as a card with a short item summary, guider list and elapsed-time display. A
 * one-minute timer refreshes the time-based card properties. Every action that changes the stored
 * orders calls InitData again so the board matches the repository.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PosTouch.Models;
using PosTouch.SelfHelpMode;
using PosTouch.ViewModels.Customers;
using PosTouch.ViewModels.Customers.CustomerSearch;
using PosTouch.ViewModels.Menus;
using PosTouch.ViewModels.Notice;
using PosTouch.ViewModels.Payments;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.Pages;
using static PeltaLin.LocalizeExtensions;
using Unit = System.Int32;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch.ViewModels.LeisurePage
{
    public class LeisureViewModel : BaseWinFormViewModel<LeisureViewModel>
    {
        /// <summary>
        /// Created once by InitTimer; each tick asks every visible card to re-raise its time-based
        /// properties.
        /// </summary>
        System.Timers.Timer timerRefresh;


        /// <summary>
        /// Single shared instance, built when the type is first used; the Current getter hands it
        /// out.
        /// </summary>
        private static LeisureViewModel current = new LeisureViewModel();

        /// <summary>
        /// Holds one of the three header view models; the view binds to it through HeaderViewModel.
        /// </summary>
        private object headerViewModel;

        private ObservableCollection<OrderViemModel> orderViemModels;
        private bool isShowMerge;

        /// <summary>
        /// Order matters here: the three header view models must exist before HeaderViewModel is
        /// set to the normal one, and the host database is initialised before InitData reads
        /// pending orders, with the timer started last.
        /// </summary>
        public LeisureViewModel()
        {
            #region 预加载
            ProductManager.GetProductForComboGro(9527);
            #endregion
            NoticeMessageHandler.NoticeProcess = new NoticeProcessModel();
            ShoppingcartHeaderViewModel = ShoppingcartHeaderViewModel.Current;
            ShoppingcartHeaderViewModel.Exit = new Action(() =>
            {
                MenuCommandConfig.DoHandover(null);
            });
            #region 选择商品的输入框
            // Replaces the shared product selector's input handler, so every product pick made
            // through it goes through the leisure input.
            CategoryProductSelectorViewModel.Current.ProductInput = new Leisure_HairDresserProductInput();
            #endregion

            #region 其他
            NormalHeaderViewModel = new NormalHeaderViewModel(this);
            MergeHeaderViewModel = new OperateHeaderViewModel(this, ActionType.Merge);
            DeleteHeaderViewModel = new OperateHeaderViewModel(this, ActionType.Delete);
            HeaderViewModel = NormalHeaderViewModel;
            CustomerDetectViewModel = new CustomerDetectViewModel();
            // The customer panel and mini-app image are only prepared when member search is
            // enabled.
            if (MemberFace.EnableShowMemberSearch())
            {
                CustomerDetectViewModel.RefreshMiniAppImage();
                NormalHeaderViewModel.IsShowCustomer = true;
            }
            ObjectsContainer.GetObject<IHostExtensionServices>().InitDataBase();
            InitData();
            InitTimer();

            #endregion
        }

        /// <summary>
        /// Re-reads the member-search setting on every access, so turning that setting on or off is
        /// reflected in the normal header the next time the board is fetched.
        /// </summary>
        internal static LeisureViewModel Current
        {
            get
            {
                if (MemberFace.EnableShowMemberSearch())
                {
                    current.NormalHeaderViewModel.IsShowCustomer = true;
                }
                else
                {
                    current.NormalHeaderViewModel.IsShowCustomer = false;
                }
                return current;
            }
        }

        public System.Drawing.Size FormSize { get; set; }
        public NormalHeaderViewModel NormalHeaderViewModel { get; set; }
        public OperateHeaderViewModel MergeHeaderViewModel { get; set; }
        public OperateHeaderViewModel DeleteHeaderViewModel { get; set; }

        public object HeaderViewModel
        {
            get { return headerViewModel; }
            set
            {
                headerViewModel = value;
                NotifyPropertyChanged(T => T.HeaderViewModel);
            }
        }

        /// <summary>
        /// Rebuilds the full order list from the repository, sorted oldest first by creation time,
        /// and then reapplies an empty search, which shows every order whose brand number or
        /// customer name is null or contains the empty string.
        /// </summary>
        public void InitData()
        {

            var repo = ObjectsContainer.GetObject<IPendingOrderRepository>();

            var pendingOrders = repo.GetAllPendingOrders()?.Select(t => new OrderViemModel(this, t))?.OrderBy(o => o.CreateDateTime)?.ToList();

            allOrders = pendingOrders;

            // Resetting the search here drops any filter the user had typed; the visible list is
            // always rebuilt from the fresh allOrders.
            DoSearchOrder(string.Empty);
        }

        /// <summary>
        /// Guarded by the null check so repeated calls never add a second handler or timer.
        /// </summary>
        private void InitTimer()
        {
            if (timerRefresh == null)
            {
                timerRefresh = new System.Timers.Timer();
                timerRefresh.Elapsed += (o, e) =>
                {
                    RefreshItemsDisplay();
                };
                // Interval is in milliseconds, so the cards refresh once a minute.
                timerRefresh.Interval = 60000;
                timerRefresh.Start();
            }
        }

        /// <summary>
        /// Only raises change notifications on the cards currently shown; orders filtered out by a
        /// search are not touched.
        /// </summary>
        private void RefreshItemsDisplay()
        {
            if (OrderViemModels != null && OrderViemModels.Count > 0)
            {
                foreach (var orderViemModel in OrderViemModels)
                {
                    orderViemModel.RefreshDisplay();
                }
            }
        }

         
        public ShoppingcartHeaderViewModel ShoppingcartHeaderViewModel { get; set; }

        public CustomerDetectViewModel CustomerDetectViewModel { get; set; }


        /// <summary>
        /// Unfiltered list from the last InitData; DoSearchOrder always filters from this, never
        /// from the visible collection.
        /// </summary>
        private List<OrderViemModel> allOrders { get; set; }



        public ObservableCollection<OrderViemModel> OrderViemModels
        {
            get { return orderViemModels; }
            set
            {
                orderViemModels = value;
                NotifyPropertyChanged(T => T.OrderViemModels);
            }
        }

        /// <summary>
        /// A new command instance is built on each get; its handler needs at least two selected
        /// cards, merges them into GlobalProperty.CURRENTTICKET, opens payment, then reloads the
        /// board and returns it to normal mode.
        /// </summary>
        public IViewCommand MergeConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Lazy query: it is evaluated once by Count() and again inside the worker
                    // lambda, so both see the selection as it is at that moment.
                    var selectedOrders = OrderViemModels.Where(T => T.IsSelected);

                    // Shows a message asking the user to select at least two orders and stops, so
                    // a single order never goes through the merge path.
                    if (selectedOrders == null || selectedOrders.Count() <= 1)
                    {
                        AppMessageBox.Show("请至少选择两个单据进行并单收银操作！");
                        return;
                    }

                    var pendingOrderRepo = ObjectsContainer.GetObject<IPendingOrderRepository>();

                    // Assigned through the out parameter of MergeTicket inside the lambda; the
                    // payment context below reads the value set there.
                    Customer customer = new Customer();

                    var result = WaitingWorkerThread.Lock("并单收银", "正在并单收银，请稍后...",()=> {

                        var orders = new List<PendingOrderExtend>();
                        foreach (var item in selectedOrders)
                        {
                            // Cards without a loaded order are skipped, so MergeTicket only
                            // receives extends whose Order is set.
                            if (item.PendingOrderExtend != null && item.PendingOrderExtend.Order != null)
                            {
                                orders.Add(item.PendingOrderExtend);
                            }
                        }
                        
                        GlobalProperty.CURRENTTICKET = MergeTicket(orders,out customer);

                        return true;
                    }, isShowCloseBtn:true);


                    // Payment only starts when Lock returns true; otherwise the board is left
                    // unchanged, in merge mode.
                    if (result)
                    {
                        #region 选择支付方式
                        var viewModel = new TicketPaymentCaculateContext(GlobalProperty.CURRENTTICKET, customer);
                        // The merged ticket is paid through the till's payment request (answered by the payment
                        // module's checkout window over the board's form).
                        var paymentArgs = new PeltaLin.Domain.Events.StoreOrderRequestPaymentArgs(viewModel, PaymentEntrance.Default);
                        // With no current form the handle falls back to IntPtr.Zero.
                        paymentArgs.OwnerHandle = CurrentPage?.CurrentForm?.Handle ?? IntPtr.Zero;
                        new PeltaLin.Domain.Events.StoreOrderRequestPaymentEvent().RaiseEvent(paymentArgs);
                        if (paymentArgs.IsSuccessed)
                        {
                            #region 关闭并单支付
                            // Merge mode is only switched off here on a successful payment;
                            // ShowNormalOrder below resets it again regardless of the payment
                            // result.
                            IsShowMerge = false;
                            #endregion
                        }
                        // The cart ticket is cleared and the board reloaded whether or not payment
                        // succeeded.
                        ShoppingcartViewModel.Current?.ClearTicket(false, true, false);
                        InitData();
                        //并单操作完成后 应该把操作设为Normal
                        ShowNormalOrder();
                        #endregion
                    }
                });
            }
        }

        /// <summary>
        /// Builds one ticket from several pending orders: items are converted with their product
        /// data, equal items are folded into one line by adding quantities, and totals come from
        /// the discount calculation.
        /// </summary>
        private V_Ticket MergeTicket(List<PendingOrderExtend> orderExtends, out Customer customer)
        {
            V_Ticket ticket = new V_Ticket();
            customer = new Customer();
            foreach (var orderExtend in orderExtends)
            {
                if (orderExtend.Items != null && orderExtend.Items.Count() > 0)
                {
                    // Products are fetched once per order for all its item uids, rather than once
                    // per item.
                    var productUids = orderExtend.Items.Select(t => t.ProductUid.ToString()).ToList();

                    var products = ProductManager.GetProductByUIds(productUids);

                    foreach (var item in orderExtend.Items)
                    {
                        // If no product matches the uid, the converter receives null for the
                        // product.
                        var ticketItem = PendingOrderDataTransfer.ConvertPendingOrderItemToVTicketItem(item, products.FirstOrDefault(T => T.uId == item.ProductUid));

                        V_TicketItem vticketItem = null;
                        // When IsNotExists returns false, vticketItem is the matching line already
                        // on the ticket; for example two orders each holding 2 of the same item
                        // give one line of 4.
                        if (!VTicketManager.IsNotExists(ticket.Items, ticketItem, out vticketItem))
                        {
                            vticketItem.Quantity += ticketItem.Quantity;
                        }
                        else
                        {
                            ticket.Items.Add(ticketItem);
                        }

                    }
                }
            }
            // Takes the customer of the first order that has a positive customer uid; customers on
            // later orders are ignored. With no such order the customer stays a new empty
            // Customer.
            var cus_uid = orderExtends.FirstOrDefault(o => o.Order?.CustomerUid > 0)?.Order?.CustomerUid;
            long customerUId = cus_uid == null ? 0 : (long)cus_uid;
            if (customerUId > 0)
            {
                CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, customerUId, out customer);
            }


            // Keeps the uids of every merged order on the ticket.
            ticket.hangOrderTempUids = orderExtends.Select(t => t.Order.Uid).ToList();

            // Shared flag on the current discount result, raised only around the discount call
            // below and lowered right after it, so the merge-specific discount path does not leak
            // into other calculations.
            V_CalculateDiscountResult.Current.IsWithSingleByHangOrders = true;

            decimal amount;
            decimal totalQuantity = 0;

            // The lookup above may leave customer null, so an empty Customer is passed in that
            // case.
            var items = VTicketManager.GetDiscountAfterResult(ticket, customer??new Customer(), out amount, out totalQuantity);
            // Items, total amount and quantity are all replaced by the discounted result, not by
            // the raw sums built above.
            ticket.Items = items;
            ticket.TotalAmount = amount;
            ticket.Quantity = totalQuantity;
            V_CalculateDiscountResult.Current.IsWithSingleByHangOrders = false;

            return ticket;
        }

        /// <summary>
        /// 不选择顾客进行正常的点单流程
        /// </summary>
        internal void DoOrderWithoutCustomer(bool isCustomerPassCard = false)
        {
            // Opens the shopping cart as a modal dialog; the pending list is reloaded only when it
            // closes with OK.
            using (Form page = ViewLocatorFactory.GetViewLocator().GoWithForm(new ShoppingcartPage()))
            {
                var result = page.ShowDialog();
                if (result == DialogResult.OK)
                {
                    InitData();
                    //如果支付完成 还不选择菜品时 也要清除顾客信息
                    if (isCustomerPassCard)
                    {
                        ShoppingcartViewModel.Current?.ClearTicket(false, true, false);
                    }
                }
                // Runs after every close, OK or not; the first argument carries
                // isCustomerPassCard, so it is true when called from DoOrderWithCustomer with a
                // customer already chosen.
                ShoppingcartViewModel.Current?.ClearTicket(isCustomerPassCard, true, false);
            }

        }

        /// <summary>
        /// 选择顾客进行正常的点单流程
        /// </summary>
        internal void DoOrderWithCustomer()
        {
            // True when there is no current customer or its uid is zero or less.
            bool currentCustomerIsEmpty = !(GlobalProperty.CURRENTCUSTOMER?.UId > 0);
            // A customer already in place skips the search page and goes straight to the cart with
            // isCustomerPassCard set.
            if (!currentCustomerIsEmpty)
            {
                DoOrderWithoutCustomer(true);
                return;
            }

            #region 选择顾客
            CustomerSearchViewModel viewModel = CustomerSearchViewModel.Current;
            using (Form page = ViewLocatorFactory.GetViewLocator().GoWithForm(new CustomerSearchPage(viewModel)))
            {
                var result = page.ShowDialog();

                // Cancelling the search ends here, without opening the cart.
                if (result == DialogResult.OK)
                {
                    ShoppingcartViewModel.Current?.SetCustomer(viewModel.CurrentCustomer?.Customer);

                    // A search that returns no customer stores a new empty Customer rather than
                    // null.
                    GlobalProperty.CURRENTCUSTOMER = viewModel.CurrentCustomer?.Customer ?? new Customer();

                    DoOrderWithoutCustomer();
                }
            }
            #endregion
        }

        internal void DoMergeOrder()
        {
            HeaderViewModel = MergeHeaderViewModel;
            SetOrderActionType(ActionType.Merge);
        }

        internal void DoDeleteOrder()
        {
            HeaderViewModel = DeleteHeaderViewModel;
            SetOrderActionType(ActionType.Delete);
        }

        internal void ShowNormalOrder()
        {
            HeaderViewModel = NormalHeaderViewModel;
            SetOrderActionType(ActionType.Normal);
        }

        /// <summary>
        /// Puts every visible card into the given mode and clears its selection, then shows merge
        /// controls only in merge mode. With no visible cards it returns early, so IsShowMerge
        /// keeps its old value.
        /// </summary>
        private void SetOrderActionType(ActionType actionType)
        {
            if (OrderViemModels == null || OrderViemModels.Count() == 0)
            {
                return;
            }
            foreach (var ordersViemModel in OrderViemModels)
            {
                ordersViemModel.ActionType = actionType;
                ordersViemModel.IsSelected = false;
            }


            IsShowMerge = actionType == ActionType.Merge;
        }

        public bool IsShowMerge
        {
            get
            {
                return isShowMerge;
            }

            set
            {
                isShowMerge = value;
                NotifyPropertyChanged(T => T.IsShowMerge);
            }
        }

        /// <summary>
        /// Keeps an order when its brand number or customer name contains the key; a null field
        /// counts as a match. For example key "12" keeps brand "A12" and drops brand "B3" with name
        /// "Lee".
        /// </summary>
        internal void DoSearchOrder(string inputKey)
        {
            OrderViemModels = new ObservableCollection<OrderViemModel>(allOrders?.Where(o => (o?.BrandNo?.Contains(inputKey ?? "") ?? true) || (o?.CustomerName?.Contains(inputKey ?? "") ?? true))?.ToList());
        }
    }

    /// <summary>
    /// Card for one pending order; it copies display fields from the order when built and computes
    /// time-based text on each read.
    /// </summary>
    public class OrderViemModel : BaseWinFormViewModel<OrderViemModel>
    {
        string customerName;
        long? customerUid;
        int? customerLevel;
        string customerLevelName;
        string brandNo;
        string remark;
        DateTime createDateTime;
        List<SaleGuider> saleGuiders;
        ActionType actionType;
        private bool isSelected;
        private string totalAmountInfo;

        public OrderViemModel(LeisureViewModel leisureViewModel, PendingOrderExtend pendingOrderExtend)
        {
            LeisureViewModel = leisureViewModel;
            PendingOrderExtend = pendingOrderExtend;

            // Needs PendingOrderExtend set first, since InitData reads the order and items through
            // it.
            InitData();
        }

        private void InitData()
        {
            // Customer fields are only copied for orders with a positive uid; zero customer uid or
            // level leave the nullable properties null.
            if (pendingOrder.Uid > 0)
            {
                CustomerName = pendingOrder.CustomerName;
                if (pendingOrder.CustomerUid != 0)
                {
                    CustomerUid = pendingOrder.CustomerUid;
                }
                if ((pendingOrder?.CustomerLevel ?? 0) != 0)
                {
                    CustomerLevel = pendingOrder.CustomerLevel;
                }
                CustomerLevelName = pendingOrder.CustomerLevelName;
            }

            BrandNo = pendingOrder.BrandNo;
            Remark = pendingOrder.Remark;
            TotalAmountInfo = pendingOrder.TotalAmount.ToMoney();
            CreateDateTime = pendingOrder.CreatedDateTime;
            // The summary holds at most four entries; a combo adds one entry per batch number,
            // priced as its group sell price times group quantity.
            if (pendingOrderItems != null && pendingOrderItems.Count() > 0)
            {
                GetGuiderInfo();
                ItemsForDisplay = new List<OrderItemViemModel>();
                for (int i = 0; i < pendingOrderItems.Count(); i++)
                {
                    PendingOrderItem pendingOrderItem = pendingOrderItems.ToList()[i];
                    if (ItemsForDisplay.Count >= 4)
                    {
                        break;
                    }
                    if (!string.IsNullOrEmpty(pendingOrderItem.PromotionComboGroupBatchNo))
                    {
                        if (ItemsForDisplay.FirstOrDefault(T => T.PackageBatchNo == pendingOrderItem.PromotionComboGroupBatchNo) == null)
                        {
                            ItemsForDisplay.Add(new OrderItemViemModel(pendingOrderItem.PromotionComboGroupName, (pendingOrderItem.PromotionComboGroupSellPrice * pendingOrderItem.PromotionComboGroupQuantity).ToMoney(), pendingOrderItem.PromotionComboGroupBatchNo));
                        }
                    }
                    else
                    {
                        ItemsForDisplay.Add(new OrderItemViemModel(pendingOrderItem.ProductName, (pendingOrderItem.SellPrice * pendingOrderItem.Quantity).ToMoney()));
                    }
                }
                // Reaching four entries, whether from four lines or more, keeps the first two and
                // adds "...": five plain items give two item rows and an ellipsis row.
                if (ItemsForDisplay.Count == 4)
                {
                    ItemsForDisplay.RemoveRange(2, 2);
                    ItemsForDisplay.Add(new OrderItemViemModel("..."));
                }
            }
        }

        /// <summary>
        /// Collects the guiders of all items into one list; empty values and the literal text
        /// "null" are skipped, other values are parsed as a JSON array of SaleGuider.
        /// </summary>
        private void GetGuiderInfo()
        {
            SaleGuiders = new List<SaleGuider>();
            foreach (var pendingOrderItem in pendingOrderItems)
            {
                if (!string.IsNullOrEmpty(pendingOrderItem.Guiders) && pendingOrderItem.Guiders != "null")
                {
                    SaleGuiders.AddRange(PeltaLin.HostExtension.Common.JsonHelper.ToObject<List<SaleGuider>>(pendingOrderItem.Guiders));
                }

            }
        }

        public LeisureViewModel LeisureViewModel { get; set; }

        public PendingOrderExtend PendingOrderExtend { get; set; }


        /// <summary>
        /// Both shortcuts return null when PendingOrderExtend is null.
        /// </summary>
        private PendingOrder pendingOrder
        {
            get
            {
                return PendingOrderExtend?.Order;
            }
        }

        private IEnumerable<PendingOrderItem> pendingOrderItems
        {
            get
            {
                return PendingOrderExtend?.Items;
            }
        }

        public List<OrderItemViemModel> ItemsForDisplay { get; set; }

        /// <summary>
        /// Empty or null names read as a fixed walk-in label, so the search filter never sees null
        /// here.
        /// </summary>
        public string CustomerName
        {
            get
            {
                if (!string.IsNullOrEmpty(customerName))
                {
                    return customerName;
                }
                return "散客";
            }
            set
            {
                customerName = value;
                this.NotifyPropertyChanged(T => T.CustomerName);
            }
        }


        public long? CustomerUid
        {
            get { return customerUid; }
            set
            {
                customerUid = value;
                NotifyPropertyChanged(o => o.CustomerUid);
            }
        }

        public int? CustomerLevel
        {
            get { return customerLevel; }
            set
            {
                customerLevel = value;
                NotifyPropertyChanged(o => o.CustomerLevel);
            }
        }

        public string CustomerLevelName
        {
            get { return customerLevelName; }
            set
            {
                customerLevelName = value;
                NotifyPropertyChanged(o => o.CustomerLevelName);
            }
        }

        public string BrandNo
        {
            get
            {
                return brandNo;
            }

            set
            {
                brandNo = value;
                this.NotifyPropertyChanged(T => T.BrandNo);
            }
        }

        public string Remark
        {
            get
            {
                return remark;
            }

            set
            {
                remark = value;
                this.NotifyPropertyChanged(T => T.Remark);
            }
        }

        /// <summary>
        /// Returns the localized remark label followed by the remark, or an empty string when there
        /// is no remark.
        /// </summary>
        public string RemarkInfo
        {
            get
            {
                if (IsExistRemark)
                {
                    return PeltaLin.LocalizeExtensions.Localize("Key_备注：", "Full", false, "备注：") + Remark;
                }
                return "";
            }
        }

        public bool IsExistRemark
        {
            get
            {
                return !string.IsNullOrEmpty(Remark);
            }
        }

        public DateTime CreateDateTime
        {
            get
            {
                return createDateTime;
            }

            set
            {
                createDateTime = value;
                this.NotifyPropertyChanged(T => T.CreateDateTime);
            }
        }

        /// <summary>
        /// Month, day, hour and minute only; the year is not shown.
        /// </summary>
        public string CreateDateTimeInfo
        {
            get
            {
                return CreateDateTime.ToString("MM/dd HH:mm");
            }
        }

        /// <summary>
        /// Hours and minutes since creation, each two digits followed by an apostrophe, e.g. 1 h 5
        /// min gives "01'05'". Whole days are not in the format, so 26 h shows as "02'00'". Future
        /// times give an empty string.
        /// </summary>
        public string TimePassedInfo
        {
            get
            {
                if (CreateDateTime < DateTime.Now)
                {
                    return (DateTime.Now - CreateDateTime).ToString("hh\\'mm\\'");
                }
                return "";
            }
        }

        public List<SaleGuider> SaleGuiders
        {
            get
            {
                return saleGuiders;
            }

            set
            {
                saleGuiders = value;
                this.NotifyPropertyChanged(T => T.SaleGuiders);
            }
        }


        /// <summary>
        /// True once more than 360 seconds, that is six minutes, have passed since creation;
        /// re-evaluated when RefreshDisplay notifies.
        /// </summary>
        public bool IsUrgent
        {
            get
            {
                return (DateTime.Now - CreateDateTime).TotalSeconds > 360;
            }
        }

        public ActionType ActionType
        {
            get
            {
                return actionType;
            }

            set
            {
                actionType = value;
                this.NotifyPropertyChanged(T => T.ActionType);
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                NotifyPropertyChanged(T => T.IsSelected);
            }
        }

        
        
        public string TotalAmountInfo
        {
            get
            {
                return totalAmountInfo;
            }

            set
            {
                totalAmountInfo = value;
                this.NotifyPropertyChanged(T => T.TotalAmountInfo);
            }
        }

        /// <summary>
        /// After the user confirms, deletes the order through PendingOrderService, reloads the
        /// board and stays in delete mode, which clears every selection.
        /// </summary>
        public IViewCommand DeleteCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {

                     

                    if (AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("Key_是否删除该挂单", "Full", false, "是否删除该挂单？"), PeltaLin.LocalizeExtensions.Localize("Key_删单", "Full", false, "删单"),PeltaLin.LocalizeExtensions.Localize("Key_确定", "Full", false, "确定"),PeltaLin.LocalizeExtensions.Localize("Key_取消", "Full", false, "取消")) == DialogResult.OK)
                    {
                        PendingOrderService pendingOrderService = new PendingOrderService();
                        pendingOrderService.DeletePendingOrder(pendingOrder.ToHostRecord());

                        LeisureViewModel.InitData();
                        LeisureViewModel.DoDeleteOrder();
                    }
                });
            }
        }

        public IViewCommand TakeOrderCommand
        {
            get
            {
                return new ActionCommand(method);
            }
        }

        /// <summary>
        /// Called by the board timer; only these two properties depend on the current time.
        /// </summary>
        public void RefreshDisplay()
        {
            NotifyPropertyChanged(T => T.IsUrgent);
            NotifyPropertyChanged(T => T.TimePassedInfo);
        }

        /// <summary>
        /// Handler for TakeOrderCommand: converts the pending order into the current ticket, loads
        /// its customer when the uid is positive, and hands both to the shopping cart before
        /// opening it.
        /// </summary>
        void method(object obj)
        {

            var result = WaitingWorkerThread.Lock("取单", "正在取单，请稍后...", () =>
            {
                GlobalProperty.CURRENTTICKET = PendingOrderDataTransfer.ConvertPendingOrderExtendToVTicket(PendingOrderExtend, null);
                if (PendingOrderExtend.Order.CustomerUid > 0)
                {
                    Customer customer = new Customer();
                    CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, PendingOrderExtend.Order.CustomerUid, out customer);

                    GlobalProperty.CURRENTCUSTOMER = customer;
                    ShoppingcartViewModel.Current?.refreshCustomer(true);
                }
                // The cart keeps the pending order uid, linking its ticket to the held order it
                // came from.
                ShoppingcartViewModel.Current.PendingOrderUid = PendingOrderExtend.Order.Uid;
                ShoppingcartViewModel.Current.SetTemporaryTicket(GlobalProperty.CURRENTTICKET, true);
                return true;
            }, isShowCloseBtn: true);

            // The cart dialog only opens when Lock returns true.
            if (result)
            {
                Form page = ViewLocatorFactory.GetViewLocator().GoWithForm(new ShoppingcartPage());

                var result1 = page.ShowDialog();
                if (result1 == DialogResult.OK)
                {
                    // The board is reloaded only on OK; the cart ticket is cleared after every
                    // close.
                    LeisureViewModel.InitData();
                }
                ShoppingcartViewModel.Current?.ClearTicket(false, true, false); 
            }
        }

    }
}
