using System;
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
using PosTouch.ViewModels;

namespace PosTouch
{
    /// <summary>
    /// PosTouch's main screen (its layout is frmMain.Designer.cs): the till's cart (ShoppingcartInstance,
    /// shown by ucShopCart) with its take-order, hang-order and clear buttons, the member, guider and total
    /// panels, and the content and right panels. Scanned or typed codes go through the industry's cart
    /// context (IndustryContext) to the product search; the cashier panel checks the cart out (frmCashier).
    /// The buttons ask the modules for their screens through the domain's request events.
    /// </summary>
    public partial class frmMain : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        private PictureBox pbBirthday;
        private PosBar.PanelX pnlOrder;
        private ucShopCart ucShopCart;
        private PosBar.Repeater pbtnTakeOrder;
        private PosBar.RepeaterItem riHangOrderCount;
        private PosBar.RepeaterItem riSelfServiceOrderAlarm;
        private PosBar.RepeaterItem riServingAlarm;
        private PosBar.PanelX pnlOrderTitle;
        private LinkLabel lnkStartUsingTable;
        private PosBar.PanelX pnlTicketItemQty;
        private Label lblTicketItemQty;
        private PosBar.PanelX pnlMember;
        private PosBar.PanelX pnlGuider;
        private Label lblGuider;
        private Label lblCustomerName;
        private Label lblCustomerBasic;
        private PictureBox pbMember;
        private PosBar.PushButton pbtnClearTicket;
        private PosBar.PushButton pbtnHangOrder;
        private PosBar.PanelX pnlCashier;
        private Label lblTotalAmount;
        private FenreLor.Controls.MetroPanel pContent;
        private FenreLor.Controls.MetroPanel pRight;
        private FenreLor.Controls.MetroButton btnRight;
        private FenreLor.Controls.MetroButton btnOpenRight;

        private readonly System.Text.StringBuilder scanBuffer = new System.Text.StringBuilder();
        private frmCashier cashier;

        public frmMain()
        {
            InitializeComponent();
            InitShoppingcart();
            GlobalProperty.SHOWMSGWIN = ShowSystemMessage;
            GlobalProperty.SHOWBULLETIN = () => ShowSystemMessage(PosTouch.DAL.PopupMessageService.GetRecentlyPopupMessage(), 300, 100);
        }

        /// <summary>The till's cart: the industry's cart instance over the sale in hand (GlobalProperty.CURRENTTICKET).</summary>
        public ShoppingcartInstance ShoppingcartInstance { get; private set; }

        /// <summary>What scans and picks do with the cart in the till's industry (its cart context).</summary>
        public BaseIndustryVersionShoppingcartContext IndustryContext { get; private set; }

        /// <summary>The message of the last sale (its amount and change), shown under the total.</summary>
        public string LastAmountText { get; private set; }

        private void InitShoppingcart()
        {
            // The industry's own cart where the start mapped one (coffee, pet, fashion), else the base cart.
            string key = ShoppingcartInstance.GetShoppingcartInstanceKey(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion);
            ShoppingcartInstance = InstanceFactory.GetObject<ShoppingcartInstance>(key, true)
                ?? InstanceFactory.GetObject<ShoppingcartInstance>(null, true)
                ?? new ShoppingcartInstance();
            GlobalProperty.CURRENTTICKET = new V_Ticket();
            ShoppingcartInstance.Init(GlobalProperty.CURRENTTICKET, null);
            ShoppingcartInstance.ShoppingcartChanged += (sender, e) => OnShoppingcartChanged();
            ShoppingcartInstance.ShoppingcartCheckoutResponsed += (sender, e) => OnShoppingcartChanged();
            ShoppingcartInstance.ShoppingcartCleared += (sender, e) => OnShoppingcartChanged();
            IndustryContext = CreateIndustryContext(PosClientContext.IndustryVersion);
            ucShopCart.ShoppingcartInstance = ShoppingcartInstance;
        }

        /// <summary>The cart context of the industry: the restaurant's, the beauty shop's, or the base one.</summary>
        private static BaseIndustryVersionShoppingcartContext CreateIndustryContext(IndustryVersion industry)
        {
            if (PosClientContext.IsChineseFood || industry == IndustryVersion.ChineseFood)
            {
                return new ChineseFoodShoppingcartContext();
            }
            if (industry == IndustryVersion.Leisure)
            {
                return new LeisureShoppingcartContext();
            }
            return new BaseIndustryVersionShoppingcartContext();
        }

        /// <summary>The cart's lines, count and total on the screen; the sale in hand is the cart's ticket.</summary>
        private void OnShoppingcartChanged()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(OnShoppingcartChanged));
                return;
            }
            GlobalProperty.CURRENTTICKET = ShoppingcartInstance.Shoppingcart;
            var items = ShoppingcartInstance.Shoppingcart?.Items ?? new System.Collections.Generic.List<V_TicketItem>();
            ucShopCart.ShowItems(items);
            lblTicketItemQty.Text = items.Sum(o => o.Quantity).ToString("0.###");
            lblTotalAmount.Text = "¥ " + ShoppingcartInstance.GetTotalAmount().ToString("0.00");
        }

        /// <summary>The store's bulletins in the notice window (frmSystemMessage), on the main window's thread (the sync calls it).</summary>
        private void ShowSystemMessage(System.Collections.Generic.List<PopupMessage> bulletins, int width, int height)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<System.Collections.Generic.List<PopupMessage>, int, int>(ShowSystemMessage), bulletins, width, height);
                return;
            }
            new frmSystemMessage(bulletins, width, height).Show(this);
        }

        /// <summary>The product of the code (typed or scanned) into the cart: the product search of the cart.</summary>
        public void doSearch(string barcode)
        {
            if (string.IsNullOrWhiteSpace(barcode))
            {
                return;
            }
            var handler = new TextSearchProductHandler(ShoppingcartInstance);
            BarcodeInfo barcodeInfo;
            handler.IsProductCode(barcode.Trim(), out barcodeInfo);
            handler.AppendBarcodeInfo(Handle, barcode.Trim(), barcodeInfo, ShoppingcartCheckoutMode.SyncCheckout);
        }

        /// <summary>
        /// A product priced at the till (no barcode): its price is asked for, and it goes into the cart
        /// as the till's no-barcode product (uid 9998, "无码商品", as a parked order's line without
        /// product is rebuilt, PendingOrderServices).
        /// </summary>
        public void NoneBarcodeProduct()
        {
            using (var frm = new frmEditDomain())
            {
                frm.Title = Product.NULL_BARCODE_PRODUCT_NAME.Localize();
                frm.TextMask = "请输入商品价格".Localize();
                frm.NotAllowEmpty = true;
                frm.IsAllowClose = true;
                decimal price;
                if (frm.ShowDialogEx() != DialogResult.OK || !decimal.TryParse(frm.GetText, out price))
                {
                    return;
                }
                if (price <= decimal.Zero || price >= 100000)
                {
                    AppMessageBox.Show("无码商品输入的价格不合法！".Localize());
                    return;
                }
                var userOption = ObjectsContainer.GetObject<IUserOptionRepository>(true)?.Get();
                var product = new Product
                {
                    uId = 9998L,
                    barcode = "NullCodeProduct",
                    name = Product.NULL_BARCODE_PRODUCT_NAME,
                    IsNotBarcodeProduct = true,
                    buyPrice = price,
                    sellPrice = price,
                    customerPrice = price,
                    isPoint = userOption != null ? userOption.GetNotBarcodeProductPoint() : 0
                };
                AddProduct(product);
            }
        }

        public void AddProduct(Product product)
        {
            ShoppingcartInstance.AddProductWithDefaultQuantity(new AddProductModel(product), ShoppingcartCheckoutMode.SyncCheckout);
        }

        /// <summary>The product through the line editor the cart asks for (its attributes, quantity, price).</summary>
        public void AddProductWithTicketItemEditor(Product product)
        {
            ShoppingcartInstance.AddProductWithTicketItemEditorWithDefaultQuantity(new AddProductModel(product), ShoppingcartCheckoutMode.SyncCheckout);
        }

        public void AddProductForLeisure(Product product)
        {
            AddProduct(product);
        }

        public void AddProductWithTicketItemEditorForLeisure(Product product)
        {
            AddProductWithTicketItemEditor(product);
        }

        /// <summary>A combo into the cart (in the order batch of the restaurant's cart when given).</summary>
        public void AddPromotionComboGroup(PromotionComboGroup group, BaseWindowOwner owner, bool withEditor, long? orderBatchUid = null)
        {
            string msg;
            var model = new AddPromotionComboGroupModel { PromotionComboGroup = group };
            if (!ShoppingcartInstance.AddPromotionComboGroup(model, ShoppingcartCheckoutMode.SyncCheckout, out msg) && !string.IsNullOrEmpty(msg))
            {
                AppMessageBox.Show(msg);
            }
        }

        /// <summary>
        /// Starts the next sale: the cart is emptied (after a payment by the system, else as the cashier's
        /// clear with its permission check); savePaging keeps the product pages where they are.
        /// </summary>
        public void clearTicket(bool savePaging, bool isPayment)
        {
            if (isPayment)
            {
                ShoppingcartInstance.SystemClear("单据已收银!".Localize());
            }
            else
            {
                ShoppingcartInstance.UserClear();
            }
            GlobalProperty.CURRENTTICKET = ShoppingcartInstance.Shoppingcart;
            GlobalProperty.CURRENTTAKEORDERMARKNO = 0;
            refreshCustomer(false, false);
            OnShoppingcartChanged();
        }

        /// <summary>
        /// Shows the member of the cart (Customer.Current) on the member panel, or the "add member" prompt
        /// when there is none. showBirthday also shows the birthday mark.
        /// </summary>
        public void refreshCustomer(bool showCustomer, bool showBirthday)
        {
            refreshCustomer(showCustomer, showBirthday, false);
        }

        /// <summary>The same; refreshCart also checks the cart out again for the member's prices.</summary>
        public void refreshCustomer(bool showCustomer, bool showBirthday, bool refreshCart)
        {
            var customer = ShoppingcartInstance?.Customer ?? Customer.Current;
            if (!showCustomer || customer == null || customer.UId == 0)
            {
                lblCustomerName.Text = "点击添加会员";
                lblCustomerBasic.Text = "余额：0 积分：0";
                pbBirthday.Visible = false;
            }
            else
            {
                lblCustomerName.Text = customer.Name;
                lblCustomerBasic.Text = "余额：" + customer.Money.ToString("0.##") + " 积分：" + customer.Point.ToString("0.##");
                pbBirthday.Visible = showBirthday;
            }
            if (refreshCart)
            {
                ShoppingcartInstance.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
            }
        }

        /// <summary>The member panel follows the member detected for the cart.</summary>
        public void RefreshCustomerDetect(bool showCustomer, bool showBirthday)
        {
            refreshCustomer(showCustomer, showBirthday);
        }

        /// <summary>The RFID basket (the industrial PC's reader) changed: the cart's lines are shown again.</summary>
        public void pbRFIDBasketRefresh()
        {
            OnShoppingcartChanged();
        }

        /// <summary>A table is opened for the sale (the restaurant table module's selection).</summary>
        public void StartUsingTable(object sender, EventArgs e)
        {
            var args = new RequestRestaurantTableArgs();
            new RequestRestaurantTableEvent().RaiseEvent(args);
            if (args.HasSelected && args.SelectedTable != null)
            {
                lnkStartUsingTable.Text = "   " + args.SelectedTable.Name;
            }
        }

        /// <summary>Enter in a product search box of the screen's views searches its text.</summary>
        public void Child_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Enter)
            {
                return;
            }
            var textBox = sender as System.Windows.Controls.TextBox;
            if (textBox == null || string.IsNullOrEmpty(textBox.Text))
            {
                return;
            }
            IndustryContext.SearchProductInput(textBox.Text);
            textBox.Text = string.Empty;
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cashier?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            pnlCashier.Text = "收 款";
            btnOpenRight.Visible = pRight.Controls.Count > 0 && !pRight.Visible;
            refreshCustomer(false, false);
            OnShoppingcartChanged();
        }

        private void frmMain_Activated(object sender, EventArgs e)
        {
            ucShopCart.Focus();
        }

        private void frmMain_Deactivate(object sender, EventArgs e)
        {
            toolTip.Hide(this);
        }

        private void frmMain_Resize(object sender, EventArgs e)
        {
            pRight.Height = ClientSize.Height;
            btnOpenRight.Top = (ClientSize.Height - btnOpenRight.Height) / 2;
        }

        /// <summary>
        /// Escape closes the right panel; a scanner's keys (digits and letters, then Enter) are collected
        /// and the code goes through the cart context.
        /// </summary>
        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && pRight.Visible)
            {
                btnRight_Click(sender, e);
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Enter)
            {
                var code = scanBuffer.ToString();
                scanBuffer.Clear();
                if (code.Length > 0)
                {
                    IndustryContext.SearchProductInput(code);
                    e.Handled = true;
                }
                return;
            }
            if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
            {
                scanBuffer.Append((char)('0' + (e.KeyCode - Keys.D0)));
            }
            else if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
            {
                scanBuffer.Append((char)('0' + (e.KeyCode - Keys.NumPad0)));
            }
            else if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
            {
                scanBuffer.Append((char)('A' + (e.KeyCode - Keys.A)));
            }
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            ApplicationEvent.RaiseEvent(ApplicationState.CashierLogout);
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            pRight.Visible = false;
            btnRight.Visible = false;
            btnOpenRight.Visible = true;
        }

        private void btnOpenRight_Click(object sender, EventArgs e)
        {
            pRight.Visible = true;
            btnRight.Visible = true;
            btnOpenRight.Visible = false;
        }

        private void ucShopCart_SizeChanged(object sender, EventArgs e)
        {
            pbtnTakeOrder.Top = ucShopCart.Bottom;
            pbtnClearTicket.Top = ucShopCart.Bottom;
            pbtnHangOrder.Top = ucShopCart.Bottom;
        }

        /// <summary>Takes a parked order into the cart (the hang-order module's screen).</summary>
        public void pbtnTakeOrder_Click(object sender, EventArgs e)
        {
            new RequestHangOrderEvent().RaiseEvent(new RequestHangOrderArgs { HangOrderOperateType = (int)HangOrderOperateTypeEnum.TakeOrder });
        }

        /// <summary>Parks the cart's order (the hang-order module's screen).</summary>
        public void pbtnHangOrder_Click(object sender, EventArgs e)
        {
            new RequestHangOrderEvent().RaiseEvent(new RequestHangOrderArgs { HangOrderOperateType = (int)HangOrderOperateTypeEnum.HangOrder });
        }

        private void pnlStartUsingTable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            StartUsingTable(sender, e);
        }

        private void pbtnClearTicket_Click(object sender, EventArgs e)
        {
            clearTicket(false, false);
        }

        private void pbMember_Click(object sender, EventArgs e)
        {
            var args = new CustomerModuleArgs(ShoppingcartInstance.Customer, CustomerEntrance.Default);
            CustomerModuleEvent.Current.RaiseEvent(args);
            if (args.IsSuccess && args.CurrentCustomer != null)
            {
                ShoppingcartInstance.SetCustomer(args.CurrentCustomer, ShoppingcartCheckoutMode.SyncCheckout);
                refreshCustomer(true, false);
            }
        }

        private void lblCustomerName_Click(object sender, EventArgs e)
        {
            pbMember_Click(sender, e);
        }

        private void pnlGuider_Click(object sender, EventArgs e)
        {
            var args = new SelectGuiderEventArgs { IsMultiSelectEnabled = true };
            SelectGuiderEvent.Current.RaiseEvent(args);
            if (args.IsSuccess && args.SelectedGuiders != null)
            {
                lblGuider.Text = string.Join(",", args.SelectedGuiders.Select(o => o.Name));
                GlobalProperty.CURRENTGUIDER = args.SelectedGuiders.FirstOrDefault();
            }
        }

        /// <summary>Checks the cart out (frmCashier); when paid the next sale starts.</summary>
        private void pnlCashier_Click(object sender, EventArgs e)
        {
            CheckoutCart();
        }

        /// <summary>The cart's sale to the checkout screen; true when it was paid (the cart is then emptied).</summary>
        internal bool CheckoutCart()
        {
            if (ShoppingcartInstance.Shoppingcart == null || !ShoppingcartInstance.Shoppingcart.Items.Any())
            {
                return false;
            }
            ShoppingcartInstance.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
            GlobalProperty.CURRENTTICKET = ShoppingcartInstance.Shoppingcart;
            GlobalProperty.CURRENTCUSTOMER = ShoppingcartInstance.Customer ?? new Customer();
            if (cashier == null || cashier.IsDisposed || GlobalProperty.NEWCUSTOMPAYMETHOD)
            {
                GlobalProperty.NEWCUSTOMPAYMETHOD = false;
                cashier?.Dispose();
                cashier = new frmCashier();
                cashier.ShowLastAmount = text => LastAmountText = text;
            }
            if (cashier.ShowCashier(GlobalProperty.CURRENTCUSTOMER) != DialogResult.OK)
            {
                return false;
            }
            clearTicket(true, true);
            return true;
        }
    }
}
