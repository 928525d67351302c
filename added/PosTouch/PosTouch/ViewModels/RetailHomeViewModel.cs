using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch._Model;
using PosTouch.ViewModels.Menus;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The retail edition's home screen (RetailHomeView on RetailHomePage): the till's cart shown as a grid of
    /// lines (OrderItems) with the product search, the member and the guider of the sale, and the commands of
    /// the screen and its shortcut keys. Each command does what the selling page (frmMain) does for the same
    /// action: the cart's own actions (ShoppingcartInstance, through the built ShoppingcartViewModel), the
    /// modules' screens through the domain's request events, and the menu entries the modules registered.
    /// </summary>
    public class RetailHomeViewModel : BaseViewModel
    {
        private readonly ShoppingcartViewModel shoppingcartViewModel;
        private List<RetailOrderItem> orderItems = new List<RetailOrderItem>();
        private RetailOrderItem selectOrderItem;
        private string searchText;
        private string customerText;
        private string guiderText;
        private int hangOrderCount;
        private bool isShowCustomerSearch;
        private bool isPrint = true;
        private frmCashier cashier;

        public RetailHomeViewModel()
            : this(CreateShoppingcartViewModel())
        {
        }

        public RetailHomeViewModel(ShoppingcartViewModel shoppingcartViewModel)
        {
            this.shoppingcartViewModel = shoppingcartViewModel;
            Cart.ShoppingcartChanged += (sender, e) => RefreshOrderItems();
            Cart.ShoppingcartCheckoutResponsed += (sender, e) => RefreshOrderItems();
            Cart.ShoppingcartCleared += (sender, e) => RefreshOrderItems();
        }

        /// <summary>The industry's cart over a new sale, as the selling page makes it.</summary>
        private static ShoppingcartViewModel CreateShoppingcartViewModel()
        {
            string key = ShoppingcartInstance.GetShoppingcartInstanceKey(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion);
            var instance = InstanceFactory.GetObject<ShoppingcartInstance>(key, true)
                ?? InstanceFactory.GetObject<ShoppingcartInstance>(null, true)
                ?? new ShoppingcartInstance();
            GlobalProperty.CURRENTTICKET = new V_Ticket();
            instance.Init(GlobalProperty.CURRENTTICKET, null);
            return new ShoppingcartViewModel(instance);
        }

        public ShoppingcartInstance Cart
        {
            get { return shoppingcartViewModel.ShoppingcartInstance; }
        }

        public ShoppingcartHeaderViewModel ShoppingcartHeaderViewModel
        {
            get { return ShoppingcartHeaderViewModel.Current; }
        }

        #region Actions set by the view

        public Action SelectProductGetFocus { get; set; }

        public Action SelectCustomGetFocus { get; set; }

        public Action CurrentProductFocusQty { get; set; }

        public Action CurrentProductFocusDiscount { get; set; }

        public Action CurrentProductFocusPrice { get; set; }

        #endregion

        #region Bound data

        /// <summary>The cart's lines, numbered from 1 (OrderItemIndex).</summary>
        public List<RetailOrderItem> OrderItems
        {
            get { return orderItems; }
            private set
            {
                orderItems = value;
                NotifyPropertyChanged("OrderItems");
            }
        }

        public RetailOrderItem SelectOrderItem
        {
            get { return selectOrderItem; }
            set
            {
                selectOrderItem = value;
                if (value != null)
                {
                    Cart.SetSelectedItem(value.Item);
                }
                NotifyPropertyChanged("SelectOrderItem");
            }
        }

        /// <summary>The code typed or scanned into the product search box.</summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                NotifyPropertyChanged("SearchText");
            }
        }

        public string CustomerText
        {
            get { return customerText; }
            set
            {
                customerText = value;
                NotifyPropertyChanged("CustomerText");
            }
        }

        public string GuiderText
        {
            get { return guiderText; }
            private set
            {
                guiderText = value;
                NotifyPropertyChanged("GuiderText");
            }
        }

        public decimal TotalQuantity
        {
            get { return OrderItems.Sum(o => o.Quantity); }
        }

        public decimal TotalAmount
        {
            get { return Cart.GetTotalAmount(); }
        }

        /// <summary>The parked orders of the till.</summary>
        public int HangOrderCount
        {
            get { return hangOrderCount; }
            private set
            {
                hangOrderCount = value;
                NotifyPropertyChanged("HangOrderCount");
            }
        }

        public bool IsShowCustomerSearch
        {
            get { return isShowCustomerSearch; }
            set
            {
                isShowCustomerSearch = value;
                NotifyPropertyChanged("IsShowCustomerSearch");
            }
        }

        /// <summary>Whether the ticket is printed after checkout (the print toggle).</summary>
        public bool IsPrint
        {
            get { return isPrint; }
            set
            {
                isPrint = value;
                NotifyPropertyChanged("IsPrint");
            }
        }

        public bool IsEnableSwitchMember { get; private set; } = true;

        public bool IsEnableChangePrice { get; private set; } = true;

        public bool IsEnableDiscount { get; private set; } = true;

        #endregion

        #region Called by the view

        public void OnLoad()
        {
            ShoppingcartViewModel.Current = shoppingcartViewModel;
            ShoppingcartHeaderViewModel.Exit = () => CurrentPage?.Back();
            RefreshOrderItems();
        }

        public void OnDispose()
        {
            if (ShoppingcartViewModel.Current == shoppingcartViewModel)
            {
                ShoppingcartViewModel.Current = null;
            }
            cashier?.Dispose();
            cashier = null;
        }

        /// <summary>The window came back: the cart's lines and the sale in hand are shown again.</summary>
        public void ReinitShoppingcart()
        {
            GlobalProperty.CURRENTTICKET = Cart.Shoppingcart;
            RefreshOrderItems();
        }

        /// <summary>The number of parked orders (the orders of the pending-order store not yet taken).</summary>
        public void RefreshHangOrder()
        {
            var repository = ObjectsContainer.GetObject<IHangOrderRepository>(false);
            HangOrderCount = repository == null ? 0 : repository.GetAllHangOrders().Count;
        }

        /// <summary>The edits the cashier may make on the lines, by the cashier's rights.</summary>
        public void AuthMenu()
        {
            var cashierServices = ObjectsContainer.GetObject<PeltaLin.Domain.Services.ICashierServices>(false);
            if (cashierServices == null)
            {
                return;
            }
            IsEnableSwitchMember = cashierServices.Authentication(CashierAuthKey.READONLYIC);
            IsEnableChangePrice = cashierServices.Authentication(CashierAuthKey.TICKETITEMCHANGEPRICE);
            IsEnableDiscount = cashierServices.Authentication(CashierAuthKey.TICKETITEMDISCOUNT);
            NotifyPropertyChanged("IsEnableSwitchMember");
            NotifyPropertyChanged("IsEnableChangePrice");
            NotifyPropertyChanged("IsEnableDiscount");
        }

        /// <summary>Adds a member (the member search's "add member").</summary>
        public void AddCustomer()
        {
            var args = new AddCustomerModuleArgs(string.Empty) { OwnerHandle = Owner };
            AddCustomerModuleEvent.Current.RaiseEvent(args);
            if (args.CurrentCustomer != null)
            {
                SetCustomer(args.CurrentCustomer);
            }
        }

        #endregion

        private IntPtr Owner
        {
            get { return CurrentPage == null ? IntPtr.Zero : CurrentPage.GetWindowHandle(); }
        }

        private void RefreshOrderItems()
        {
            GlobalProperty.CURRENTTICKET = Cart.Shoppingcart;
            var items = Cart.Shoppingcart?.Items ?? new List<V_TicketItem>();
            int index = 1;
            var rows = items.Select(o => new RetailOrderItem(this, o, index++)).ToList();
            var selected = Cart.Shoppingcart?.SelectedItem;
            OrderItems = rows;
            selectOrderItem = rows.FirstOrDefault(o => o.Item == selected) ?? rows.LastOrDefault();
            NotifyPropertyChanged("SelectOrderItem");
            NotifyPropertyChanged("TotalQuantity");
            NotifyPropertyChanged("TotalAmount");
            var customer = Cart.Customer;
            CustomerText = customer == null || customer.UId == 0 ? string.Empty : customer.Name;
        }

        private void ShowMessage(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                AppMessageBox.Show(msg);
            }
        }

        private void SetCustomer(Customer customer)
        {
            Cart.SetCustomer(customer, ShoppingcartCheckoutMode.SyncCheckout);
            RefreshOrderItems();
        }

        /// <summary>Runs the command of a menu the modules registered (nothing when no module did).</summary>
        private static void RunMenu(MenuIds menuId)
        {
            PosTouch.Views.ViewCommandExecutor.RunCommand(MenuRegisterManager.GetMenuCommand(menuId)?.Command);
        }

        private IViewCommand Command(Action action)
        {
            return new ActionCommand(o => action());
        }

        private IViewCommand ItemCommand(Action<V_TicketItem> action)
        {
            return new ActionCommand(o =>
            {
                var item = SelectOrderItem?.Item;
                if (item != null)
                {
                    action(item);
                }
            });
        }

        #region Commands

        /// <summary>The product search: the code of the box into the cart.</summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return Command(() =>
                {
                    var text = SearchText;
                    SearchText = string.Empty;
                    shoppingcartViewModel.doSearch(text);
                });
            }
        }

        /// <summary>Parks the cart's order, or takes a parked one back when the cart is empty (one shortcut for both).</summary>
        public IViewCommand HangTakeOrderCommand
        {
            get
            {
                return Command(() =>
                {
                    if (OrderItems.Any())
                        HangOrder();
                    else
                        TakeOrder();
                });
            }
        }

        public IViewCommand HangOrderCommand
        {
            get { return Command(HangOrder); }
        }

        public IViewCommand TakeOrderCommand
        {
            get { return Command(TakeOrder); }
        }

        private void HangOrder()
        {
            new RequestHangOrderEvent().RaiseEvent(new RequestHangOrderArgs { OwnerHandle = Owner, HangOrderOperateType = (int)HangOrderOperateTypeEnum.HangOrder });
            RefreshHangOrder();
        }

        private void TakeOrder()
        {
            new RequestHangOrderEvent().RaiseEvent(new RequestHangOrderArgs { OwnerHandle = Owner, HangOrderOperateType = (int)HangOrderOperateTypeEnum.TakeOrder });
            RefreshHangOrder();
        }

        /// <summary>Rapid cashier: the cart's sale to the checkout screen; when paid the next sale starts.</summary>
        public IViewCommand RapidCashierCommand
        {
            get
            {
                return Command(() =>
                {
                    if (!OrderItems.Any())
                    {
                        return;
                    }
                    Cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
                    GlobalProperty.CURRENTTICKET = Cart.Shoppingcart;
                    GlobalProperty.CURRENTCUSTOMER = Cart.Customer ?? new Customer();
                    if (cashier == null || cashier.IsDisposed || GlobalProperty.NEWCUSTOMPAYMETHOD)
                    {
                        GlobalProperty.NEWCUSTOMPAYMETHOD = false;
                        cashier?.Dispose();
                        cashier = new frmCashier();
                    }
                    if (cashier.ShowCashier(GlobalProperty.CURRENTCUSTOMER) == DialogResult.OK)
                    {
                        Cart.SystemClear("单据已收银!".Localize());
                        GlobalProperty.CURRENTTAKEORDERMARKNO = 0;
                        RefreshOrderItems();
                    }
                });
            }
        }

        /// <summary>Empties the cart (the cashier's clear, with its permission check).</summary>
        public IViewCommand ClearCommand
        {
            get
            {
                return Command(() =>
                {
                    Cart.UserClear();
                    GlobalProperty.CURRENTTAKEORDERMARKNO = 0;
                    RefreshOrderItems();
                });
            }
        }

        /// <summary>Removes the selected line.</summary>
        public IViewCommand DeleteCommand
        {
            get
            {
                return ItemCommand(item =>
                {
                    string msg;
                    if (!Cart.RemoveProduct(item, ShoppingcartCheckoutMode.SyncCheckout, out msg))
                        ShowMessage(msg);
                });
            }
        }

        public IViewCommand ProductAddOneCommand
        {
            get
            {
                return ItemCommand(item =>
                {
                    string msg;
                    if (!Cart.AddOneUnitProduct(item, ShoppingcartCheckoutMode.SyncCheckout, out msg))
                        ShowMessage(msg);
                });
            }
        }

        public IViewCommand ProductMinusOneCommand
        {
            get
            {
                return ItemCommand(item =>
                {
                    string msg;
                    if (!Cart.RemoveOneUnitProduct(item, ShoppingcartCheckoutMode.SyncCheckout, out msg))
                        ShowMessage(msg);
                });
            }
        }

        public IViewCommand ProductFocusCommand
        {
            get { return Command(() => SelectProductGetFocus?.Invoke()); }
        }

        public IViewCommand CustomFocusCommand
        {
            get { return Command(() => SelectCustomGetFocus?.Invoke()); }
        }

        /// <summary>The quantity cell of the selected line into editing.</summary>
        public IViewCommand CurrentProductFocusQtyCommand
        {
            get { return Command(() => CurrentProductFocusQty?.Invoke()); }
        }

        public IViewCommand CurrentProductFocusPriceCommand
        {
            get { return Command(() => CurrentProductFocusPrice?.Invoke()); }
        }

        public IViewCommand CurrentProductFocusDiscountCommand
        {
            get { return Command(() => CurrentProductFocusDiscount?.Invoke()); }
        }

        /// <summary>The selected line in the cart's line editor (quantity, price, discount, remark).</summary>
        public IViewCommand ProductDetailsCommand
        {
            get
            {
                return ItemCommand(item =>
                {
                    V_TicketItem edited;
                    Cart.OpenItemEditor(item, ShoppingcartCheckoutMode.SyncCheckout, out edited);
                });
            }
        }

        /// <summary>The batches of the selected line's product.</summary>
        public IViewCommand ProductBatchCommand
        {
            get
            {
                return ItemCommand(item => ProductBatchModuleEvent.Current.RaiseEvent(new ProductBatchModuleArgs
                {
                    OwnerHandle = Owner,
                    ProductUid = item.ProductUId,
                    Quantity = item.Quantity
                }));
            }
        }

        /// <summary>The guiders of the selected line.</summary>
        public IViewCommand ProductGuiderCommand
        {
            get
            {
                return ItemCommand(item =>
                {
                    var args = new GuiderModuleArgs { OwnerHandle = Owner, tickteItem = item };
                    GuiderModuleEvent.Current.RaiseEvent(args);
                });
            }
        }

        /// <summary>The guiders of the whole sale.</summary>
        public IViewCommand SetGuiderCommand
        {
            get
            {
                return Command(() =>
                {
                    var args = new SelectGuiderEventArgs { OwnerHandle = Owner, IsMultiSelectEnabled = true };
                    SelectGuiderEvent.Current.RaiseEvent(args);
                    if (args.IsSuccess && args.SelectedGuiders != null)
                    {
                        GuiderText = string.Join(",", args.SelectedGuiders.Select(o => o.Name));
                        GlobalProperty.CURRENTGUIDER = args.SelectedGuiders.FirstOrDefault();
                    }
                });
            }
        }

        /// <summary>Picks the member of the sale (the member module's screen).</summary>
        public IViewCommand ProductSelectCustomeCommand
        {
            get
            {
                return Command(() =>
                {
                    var args = new CustomerModuleArgs(Cart.Customer, CustomerEntrance.Default) { OwnerHandle = Owner };
                    CustomerModuleEvent.Current.RaiseEvent(args);
                    if (args.IsSuccess && args.CurrentCustomer != null)
                    {
                        SetCustomer(args.CurrentCustomer);
                    }
                });
            }
        }

        /// <summary>
        /// The member number, phone or name typed (or read from the card) in the member box: the one member found
        /// becomes the sale's member; with several the member screen is opened to choose; with none the store's
        /// answer is shown.
        /// </summary>
        public IViewCommand SearchCustomerCommand
        {
            get
            {
                return Command(() =>
                {
                    var detect = ShoppingcartPageViewModel.Current.CustomerDetectViewModel;
                    if (!detect.Search(CustomerText))
                    {
                        ShowMessage(detect.Message);
                        return;
                    }
                    if (detect.SearchResult.Count == 1)
                        SetCustomer(detect.SearchResult[0]);
                    else
                        PosTouch.Views.ViewCommandExecutor.RunCommand(ProductSelectCustomeCommand);
                });
            }
        }

        /// <summary>The member box got focus: the member search is opened when it is shown on the screen.</summary>
        public IViewCommand SelectCuetomGotFocusCommand
        {
            get
            {
                return Command(() =>
                {
                    if (IsShowCustomerSearch)
                    {
                        ShoppingcartPageViewModel.Current.CustomerDetectViewModel.SearchCustomerGetFocus?.Invoke();
                    }
                });
            }
        }

        /// <summary>The sale goes on without a member.</summary>
        public IViewCommand CancelCustomCommand
        {
            get { return Command(() => SetCustomer(null)); }
        }

        public IViewCommand CustomerDetailsCommand
        {
            get
            {
                return Command(() =>
                {
                    var customer = Cart.Customer;
                    if (customer == null || customer.UId == 0)
                    {
                        return;
                    }
                    new RequestCustomerDetailEvent().RaiseEvent(new RequestCustomerDetailArgs { OwnerHandle = Owner, Customer = customer });
                });
            }
        }

        /// <summary>A product priced at the till (no barcode), as the selling page asks for it.</summary>
        public IViewCommand NoneBoarcodeCommand
        {
            get { return Command(shoppingcartViewModel.NoneBarcodeProduct); }
        }

        /// <summary>The promotions the cart matches (the cart's promotion choice).</summary>
        public IViewCommand ChangePromotionCommand
        {
            get
            {
                return Command(() =>
                {
                    new RequestPromotionMatchListEditorEvent().RaiseEvent(new RequestPromotionMatchListEditorEventArgs { OwnerHwnd = Owner, Shoppingcart = Cart });
                    Cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
                });
            }
        }

        public IViewCommand ChangeMoneyProductCommand
        {
            get { return Command(() => RunMenu(MenuIds.PromotionLead)); }
        }

        public IViewCommand PromotionLeadCommand
        {
            get { return Command(() => RunMenu(MenuIds.PromotionLead)); }
        }

        /// <summary>The till's mode (the main-mode module's screen).</summary>
        public IViewCommand ChangeModeCommand
        {
            get { return Command(() => MainModeModuleEvent.Current.RaiseEvent(new MainModeModuleArgs { OwnerHandle = Owner })); }
        }

        /// <summary>Products for the member's points: the product selector over the cart, whose picks are checked as point exchanges.</summary>
        public IViewCommand ExchangePointCommand
        {
            get
            {
                return Command(() =>
                {
                    var args = new RequestProductSelectorEventArgs { OwnerHandle = Owner, UseProductSelectorDialog = true, Handler = Cart.GetProductHandler() };
                    new RequestProductSelectorEvent().RaiseEvent(args);
                });
            }
        }

        /// <summary>The selected line given free, or given no more (the line editor's gift switch).</summary>
        public IViewCommand GivenCommand
        {
            get
            {
                return ItemCommand(item =>
                {
                    item.IsGive = !item.IsGive;
                    if (!item.IsGive)
                        item.GiveReason = null;
                    Cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
                });
            }
        }

        /// <summary>Prints the last sale's ticket again.</summary>
        public IViewCommand FillPrintLastTicketCommand
        {
            get { return Command(() => RunMenu(MenuIds.SalesTicket)); }
        }

        public IViewCommand PrintCommand
        {
            get { return Command(() => IsPrint = !IsPrint); }
        }

        public IViewCommand LockCommand
        {
            get { return ShoppingcartHeaderViewModel.LockCommand; }
        }

        public IViewCommand AdditionalOrderCommand
        {
            get { return Command(() => RunMenu(MenuIds.AdditionalOrder)); }
        }

        /// <summary>The merchant switch list opened/closed: the product search takes the keys again when closed.</summary>
        public IViewCommand OpenSnCommand
        {
            get { return Command(() => { }); }
        }

        public IViewCommand CloseSnCommand
        {
            get { return Command(() => SelectProductGetFocus?.Invoke()); }
        }

        #endregion

        /// <summary>
        /// A line of the grid over the cart's line: quantity, price and discount edited in the grid change the
        /// cart's line and the cart is priced again.
        /// </summary>
        public class RetailOrderItem
        {
            private readonly RetailHomeViewModel owner;

            public RetailOrderItem(RetailHomeViewModel owner, V_TicketItem item, int index)
            {
                this.owner = owner;
                Item = item;
                OrderItemIndex = index;
            }

            public V_TicketItem Item { get; private set; }

            public int OrderItemIndex { get; private set; }

            public string ProductName
            {
                get { return string.IsNullOrEmpty(Item.ProductName) ? Item.Name : Item.ProductName; }
            }

            public decimal Subtotal
            {
                get { return Item.Subtotal; }
            }

            public decimal Quantity
            {
                get { return Item.Quantity; }
                set
                {
                    var change = value - Item.Quantity;
                    string msg;
                    bool ok = true;
                    if (change > 0)
                        ok = owner.Cart.IncreaseQuantity(Item, change, ShoppingcartCheckoutMode.SyncCheckout, out msg);
                    else if (change < 0 && value > 0)
                        ok = owner.Cart.DecreaseQuantity(Item, -change, ShoppingcartCheckoutMode.SyncCheckout, out msg);
                    else if (value <= 0)
                        ok = owner.Cart.RemoveProduct(Item, ShoppingcartCheckoutMode.SyncCheckout, out msg);
                    else
                        msg = null;
                    if (!ok)
                        owner.ShowMessage(msg);
                }
            }

            /// <summary>The line's unit price: the cashier's price (ManualPrice) where set, as the line editor keeps it.</summary>
            public decimal Price
            {
                get { return Item.ManualPrice ?? (Item.PromotionalPrice > 0 ? Item.PromotionalPrice : Item.Price); }
                set
                {
                    if (!owner.IsEnableChangePrice || value < 0 || value == Price)
                        return;
                    Item.ManualPrice = value != Item.Price ? value : (decimal?)null;
                    owner.Cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
                }
            }

            /// <summary>The cashier's line discount in percent still paid (100 = none), as the line editor keeps it (ManualDiscount, 0 for none).</summary>
            public decimal Discount
            {
                get { return Item.ManualDiscount > 0 ? Item.ManualDiscount : 100m; }
                set
                {
                    if (!owner.IsEnableDiscount || value <= 0 || value > 100 || value == Discount)
                        return;
                    Item.ManualDiscount = value >= 100m ? decimal.Zero : value;
                    owner.Cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
                }
            }
        }
    }
}
