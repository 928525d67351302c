/*
 * Runs the touch-screen form that takes a deposit on an appointment. On load it lays out the
 * panels, pre-fills the deposit and payment fields from the appointment, and builds payment-method
 * buttons from the configured payment sorts. In the baking and reception industry versions it also
 * opens the discount and coupon tools, checks cashier permissions, recomputes the total and binds
 * the ticket's coupons on the UI thread. Global hotkeys are registered while the form is active
 * and unregistered when it loses focus. A WM_HOTKEY message then either searches the typed coupon
 * code or confirms the payment.
 */
using Newtonsoft.Json;
using NPOI.SS.Formula.Functions;
using PosBar;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using PosTouch.ViewModels.Auth;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenreLor.Controls;

namespace PosTouch
{
    public partial class frmCashierDepositBaking : BaseForm, IEnableSearch
    {
        /// <summary>
        /// Holds a push button reference for the form; it starts as null.
        /// </summary>
        PushButton CurrentBtn = null;

        private bool showJuHeZhiFu;

        /// <summary>
        /// Running prepaid total; it starts at zero.
        /// </summary>
        private decimal _prepaidTotalAmount = 0;

        /// <summary>
        /// The active payment method is the first entry of _currPayment, so its order matters. When
        /// nothing is selected it falls back to Cash, which means callers never get an empty
        /// method.
        /// </summary>
        private PayMethod _currPaymethod
        {
            get
            {
                if (_currPayment != null && _currPayment.Count > 0)
                {
                    return _currPayment[0];
                }
                return PayMethod.Cash;
            }
        }

        public bool Refund { get; set; }

        internal AppointmentModel Appointment { get; set; }
        internal bool IsNewAppointment { get; set; }
        internal bool IsPetAppointment { get; set; }
        internal bool IsPrintTicket { get; set; }

        internal AppointmentDetailViewModel AppointmentDetailViewModel { get; set; }

        /// <summary>
        /// True only for the Baking and ReceptionV2 industry versions. It switches on the editable
        /// deposit, the coupon button, the combined-payment button and the total recompute in the
        /// load handler.
        /// </summary>
        bool IsUseBakingAppointment => PosClientContext.IndustryVersion == IndustryVersion.Baking
            || PosClientContext.IndustryVersion == IndustryVersion.ReceptionV2;


        internal bool IsH5Appointment { get; set; }
        internal decimal H5AppointmentPayAmount { get; set; }

        /// <summary>
        /// Cashier discount limits copied from the current cashier extension at load. They stay
        /// null when that extension is absent.
        /// </summary>
        private int? lowestDiscount;
        private decimal? lowestDiscountPrice;

        /// <summary>
        /// Prefers the form's own customer when it has a non-zero UId, and otherwise uses the
        /// global current customer. The setter follows the same test, so a value assigned while the
        /// local customer is empty or has UId 0 goes to the global property instead.
        /// </summary>
        internal Customer CurrentCustomer
        {
            get
            {
                return customer != null && customer.UId != 0 ? customer : GlobalProperty.CURRENTCUSTOMER;
            }
            set
            {
                if (customer != null && customer.UId != 0)
                {
                    customer = value;
                }
                else
                {
                    GlobalProperty.CURRENTCUSTOMER = value;
                }
            }
        }

        private int pnlContentWidth = 0;
        /// <summary>
        /// Starts as an empty string.
        /// </summary>
        private string _sn = "";
        private bool isCashiering = false;
        private Customer customer = null;
        private System.Windows.Forms.Control btnPaymenPanelClose;
        /// <summary>
        /// Payment buttons keyed by payment id. customPaymethod looks up "CustomerBalance" here to
        /// preselect balance payment for a known customer.
        /// </summary>
        private Dictionary<string, PushButton> _allPayments = new Dictionary<string, PushButton>();
        private CustomerFullInfoResult customerFullInfoResult = null;

        /// <summary>
        /// _ih marshals callbacks onto this form's thread. The coupon binding in the load handler
        /// uses it once the repeater template is ready.
        /// </summary>
        private InvokeHelper _ih = new InvokeHelper();
        private object _locker = new object();

        string qrcode = "";
        /// <summary>
        /// Payment sort ids with these values are filtered out before the payment buttons are
        /// built.
        /// </summary>
        string[] IngorePayment = new string[] { "prepaidCard", "shoppingCard" };
        List<PrepaidCardCost> _prepaidCardCosts = null;
        List<TicketPayment> _payments = null;
        List<PaymentSort> _paymentSorts = null;

        /// <summary>
        /// Selected payment methods in order; the first entry defines _currPaymethod.
        /// </summary>
        List<PayMethod> _currPayment = new List<PayMethod>();
        List<PushButton> _currPaymentPushButton = new List<PushButton>();
        Dictionary<long, long> ticketUidMapPaymentId = new Dictionary<long, long>();
        /// <summary>
        /// Reentrancy guard for ProcessHotkey. It is false while a hotkey is being handled, so a
        /// second hotkey message arriving meanwhile is dropped.
        /// </summary>
        private bool isProcessKeyEnd = true;
        Random random = new Random();
        frmPayInStore frmPIS = null;
        private bool IsFrist = true;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlBody;
        private PanelX pnlKeyboard;
        private PanelX pnlContent;
        private PushButton pbtnFifty;
        private PushButton pbtnOne;
        private GoBackButton btnReturn;
        private PushButton pbtnThree;
        private PushButton pbtnTwo;
        private PushButton pbtnDecimalPoint;
        private PushButton pbtnNine;
        private PushButton pbtnSix;
        private PushButton pbtnZeroZero;
        private PushButton pbtnEight;
        private PushButton pbtnZero;
        private PushButton pbtnSeven;
        private PushButton pbtnFive;
        private PushButton pbtnFour;
        private System.Windows.Forms.Label lblKeepChange;
        private PushButton pbtnBackspace;
        private PushButton pbtnThreeHundred;
        private PushButton pbtnTwoHundred;
        private PushButton pbtnHundred;
        private PushButton pbtnComplete;
        private System.Windows.Forms.Label lblTitle;
        private PanelX pnlCustomerPwd;
        private System.Windows.Forms.TextBox txtCustomerPwd;
        private PosBar.Container cCustomerPwd;
        private PosBar.Container cPayment1;
        private PosBar.Container cKeepChange;
        private PanelX pnlKeys;
        private PushButton pbtnSure;
        private PosBar.Container cDepositAmount;
        private System.Windows.Forms.TextBox txtDepositAmount;
        private System.Windows.Forms.ToolTip toolTip;
        private PanelX pnlPaymentContainer;
        private PanelX pnlPayment;
        private System.Windows.Forms.Label lblPassProductMoney;
        private System.Windows.Forms.TextBox txtPayment1;
        private PushButton pbtnPaymentType;
        private PosBar.Container cPayment2;
        private System.Windows.Forms.TextBox txtPayment2;
        private PushButton pbtnShowCoupon;
        private PanelX pnlDiscountContainer;
        private PushButton pbtnCoupon;
        private PanelX pnlCoupon;
        private Repeater rCoupon;
        private PanelX pnlCouponCode;
        private WatermakTextBox txtCouponCode;
        private PushButton pbtnCouponOK;
        private PanelX pMore;
        private PosBar.Container cTotalAmount;
        private System.Windows.Forms.TextBox txtTotalAmount;
        private PushButton pbtnDiscount;
        private PanelX pnlDiscount;
        private PanelX pblDiscount;
        private System.Windows.Forms.TextBox txtDiscount;
        private PushButton pbtnZ95;
        private PushButton pbtnZ90;
        private PushButton pbtnZ85;
        private PushButton pbtnZ75;
        private PushButton pbtnZ60;
        private PushButton pbtnZ0;
        private MetroPanel metroPanel1;

        /// <summary>
        /// The order matters: controls must exist before UpdateLocalize sets their fonts and texts.
        /// The close button is found by name among the form's controls and is null when no such
        /// control exists.
        /// </summary>
        public frmCashierDepositBaking()
        {
            InitializeComponent();
            UpdateLocalize();
            btnPaymenPanelClose = ((System.Windows.Forms.Control)this).Controls["btnPaymenPanelClose"];
            this.Icon = PeltaLin.Domain.Objects.ResourceManager.GetIconWithDefaultResources("Images.peltalin.ico");
            // Double buffering with user painting cuts flicker when the many custom-drawn buttons
            // repaint on resize.
            base.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            this.metroPanel1.UseSelectable = false;
            // The scanner plugin may return no control. When it does return one, the control goes
            // into metroPanel1 and the coupon box shrinks from 252 to 200 pixels wide to make
            // room.
            System.Windows.Forms.Control scannerControl = (System.Windows.Forms.Control)PluginService.CreateFenmeRixBarcodeScanner(this);
            if (scannerControl != null)
            {
                metroPanel1.Controls.Add(scannerControl);
                metroPanel1.Visible = true;
                txtCouponCode.Size = new System.Drawing.Size(200, 28);
            }
            else
            {
                metroPanel1.Visible = false;
                txtCouponCode.Size = new System.Drawing.Size(252, 28);
            }
        }

        /// <summary>
        /// Applies localized text and fonts to every visible caption and button. The font family
        /// name itself goes through Localize, so a locale can swap the typeface as well as the
        /// wording.
        /// </summary>
        private void UpdateLocalize()
        {
            pbtnShowCoupon.Font = new Font("宋体".Localize(), 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            pbtnShowCoupon.Text = "优惠".Localize();
            toolTip.SetToolTip(pbtnShowCoupon, "快捷键 Ctrl+D".Localize());

            this.pnlDiscountContainer.Font = new Font("宋体".Localize(), 12F, FontStyle.Bold);
            pbtnDiscount.Font = new Font("宋体".Localize(), 10F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            pbtnDiscount.Text = "整单折扣".Localize();
            pbtnCoupon.Font = new Font("宋体".Localize(), 10F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            pbtnCoupon.Text = "优惠券核销".Localize();
            pnlCoupon.Font = new Font("宋体".Localize(), 11F, FontStyle.Bold);
            pblDiscount.Font = new Font("宋体".Localize(), 18F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));

            pbtnZ95.Text = "95 折".Localize();
            pbtnZ90.Text = "9 折".Localize();
            pbtnZ85.Text = "85 折".Localize();
            pbtnZ75.Text = "75 折".Localize();
            pbtnZ60.Text = "6 折".Localize();
            pbtnZ0.Text = " 免单".Localize();

            pbtnCouponOK.Text = "确认".Localize();

            pnlCouponCode.Font = new Font("宋体".Localize(), 18F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            txtCouponCode.WaterText = "扫描或输入优惠券号".Localize();

            cTotalAmount.Font = new Font("宋体".Localize(), 20, FontStyle.Bold);
            cTotalAmount.Text = "总额：".Localize();
            pbtnPaymentType.Font = new Font("宋体".Localize(), 10.5f, FontStyle.Bold);
            pbtnPaymentType.Text = "组合   ".Localize();
            cPayment1.Font = new Font("宋体".Localize(), 18f, FontStyle.Bold);
            cPayment1.Text = "收款：".Localize();
            txtPayment1.Font = new Font("宋体".Localize(), 20f, FontStyle.Bold);

            cDepositAmount.Font = new Font("宋体".Localize(), 20, FontStyle.Bold);
            cDepositAmount.Text = "定金：".Localize();

            lblPassProductMoney.Font = new Font("宋体".Localize(), 10.5f, FontStyle.Bold);
            lblPassProductMoney.Text = "(次卡消费：¥0)".Localize();

            cKeepChange.Font = new Font("宋体".Localize(), 20f, FontStyle.Bold);
            cKeepChange.Text = "找零：".Localize();
            lblKeepChange.Font = new Font("宋体".Localize(), 24f, FontStyle.Bold);

            cPayment2.Font = new Font("宋体".Localize(), 20f, FontStyle.Bold);
            cPayment2.Text = "收款：".Localize();

            pbtnSure.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnSure.Text = "确认".Localize();
            pbtnComplete.Font = new System.Drawing.Font("宋体".Localize(), 24F, FontStyle.Bold);
            pbtnComplete.Text = "完成".Localize();
            pbtnOne.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnTwo.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnFour.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnThreeHundred.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnFive.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnTwoHundred.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnSeven.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnHundred.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnThree.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnFifty.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnZero.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnDecimalPoint.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnEight.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnNine.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnZeroZero.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            pbtnSix.Font = new System.Drawing.Font("宋体".Localize(), 24F);

            cCustomerPwd.Text = "会员密码".Localize();
            txtCustomerPwd.Font = new System.Drawing.Font("宋体".Localize(), 24F);
            lblTitle.Font = new Font("宋体".Localize(), 24, FontStyle.Bold);
            lblTitle.Text = "收定金".Localize();         
            btnReturn.Font = new Font("宋体".Localize(), 10F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            
            // The form's own font and caption are set last. Child controls that did not get an
            // explicit font above inherit this one.
            Font = new Font("宋体".Localize(), 13.5f);
            this.Text = "收款".Localize();
        }
        /// <summary>
        /// Adds WS_EX_COMPOSITED to the window's extended style so that the whole control tree
        /// paints double-buffered. This goes with the SetStyle call in the constructor.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>
        /// Search entry point used through IEnableSearch. Reading it returns the raw coupon box
        /// text. Writing it goes through InputCouponCode, so assigning a value also runs the coupon
        /// search.
        /// </summary>
        public string SearchText
        {
            get { return txtCouponCode.Text; }
            set { InputCouponCode = value; }
        }

        /// <summary>
        /// Always returns null and ignores assignments.
        /// </summary>
        public IInputElement InputElement { get { return null; } set { } }

        /// <summary>
        /// Write-only. It replaces the coupon box text and, only when the new text is not blank,
        /// searches with the trimmed code. For example, assigning "  " sets the box but does not
        /// search.
        /// </summary>
        internal string InputCouponCode
        {
            set
            {
                this.txtCouponCode.Text = value;
                if (!string.IsNullOrWhiteSpace(txtCouponCode.Text))
                {
                    searchCoupon(txtCouponCode.Text.Trim());
                }
            }
        }

        /// <summary>
        /// Hotkey messages are consumed here and never reach the base handler. All other messages
        /// go through unchanged.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0312: //这个是window消息定义的
                    ProcessHotkey(m);  //快捷键被按下 
                    return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// The hotkey id comes from WParam. Id 1026 searches the coupon box when it has focus and
        /// non-blank text; otherwise it behaves like pressing the confirm button. Other ids are
        /// ignored, but the guard is still set and cleared around them.
        /// </summary>
        private void ProcessHotkey(Message m)
        {
            if (isProcessKeyEnd)
            {
                isProcessKeyEnd = false;
                var wparam = m.WParam;
                int id = wparam.ToInt32();
                switch (id)
                {
                    case 1026:
                        if (txtCouponCode.Focused)
                        {
                            if (!string.IsNullOrWhiteSpace(txtCouponCode.Text))
                            {
                                searchCoupon(txtCouponCode.Text.Trim());
                            }
                        }
                        else
                        {
                            pbtnSure_Click(pbtnSure, EventArgs.Empty);
                        }
                        break;
                }
                isProcessKeyEnd = true;
            };
        }

        /// <summary>
        /// Runs once when the form loads. It centers the title, the content panel and the keypad,
        /// then fills the amounts and payment buttons before the industry-specific setup.
        /// </summary>
        private void frmCashierDeposit_Load(object sender, EventArgs e)
        {
            lblTitle.Location = new Point((this.Width - lblTitle.Width) / 2, lblTitle.Height);
            // Vertically centers the content in the space above the keyboard. For example, a body
            // of 900, keyboard of 300 and content of 400 give a top of (900−300−400)/2 = 100.
            pnlContent.Location = new Point((this.Width - pnlContent.Width) / 2, (pnlBody.Height - pnlKeyboard.Height - pnlContent.Height) / 2);
            pnlKeys.Location = new Point((pnlKeyboard.Width - pnlKeys.Width) / 2, 10);
            // Remembers the content width measured after layout.
            pnlContentWidth = pnlContent.Width;

            lowestDiscount = GlobalProperty.CURRENTCASHIEREXT?.LowestDiscount;
            lowestDiscountPrice = GlobalProperty.CURRENTCASHIEREXT?.LowestDiscountPrice;

            // Both the deposit box and the first payment box start at the appointment's prepay
            // amount, so the default payment covers the full deposit.
            if (Appointment != null && Appointment.prepayAount != null)
            {
                txtDepositAmount.Text = Appointment.prepayAount.ToString();
                txtPayment1.Text = Appointment.prepayAount.ToString();
            }
            customPaymethod();
            if (IsUseBakingAppointment)
            {
                // A cashier who fails the base-data authorization check cannot edit the total
                // amount. The rest of the baking setup still runs.
                if (!Authenticator.CashierAuthentication(false, new PeltaLin.Domain.Objects.CashierAuthVerify(CashierAuthKey.BaseData, false, 1)))
                {
                    txtTotalAmount.Enabled = false;
                }
                pbtnShowCoupon.Visible = true;
                pbtnPaymentType.Visible = true;
                txtDepositAmount.ReadOnly = false;
                cDepositAmount.Enabled = true;
                if (AppointmentDetailViewModel != null)
                {
                    // The deposit stays editable only when the appointment's take store matches
                    // the signed-in user id and OrderTakeType is false. Otherwise it is locked,
                    // just as in the non-baking branch.
                    if (AppointmentDetailViewModel.TakeStore.ToString() != SecurityContext.Account.UserId
                        || AppointmentDetailViewModel.OrderTakeType)
                    {
                        txtDepositAmount.ReadOnly = true;
                        cDepositAmount.Enabled = false;
                    }
                    // Recomputes the total from the appointment detail before the coupons are
                    // bound.
                    BakingComputeTotalAmount(AppointmentDetailViewModel);
                    // The worker thread only hands the coupon binding to the UI thread. On first
                    // use the repeater has no item controls, so it is pre-bound with the
                    // CreateCoupon template and then filled with the current ticket's coupons.
                    // Later loads bind directly.
                    new System.Threading.Thread(() =>
                    {
                        ThreadManager.OnUiThread(() =>
                        {
                            if (rCoupon.Controls.Count == 0)
                            {
                                rCoupon.SyncPreBind(CreateCoupon, () =>
                                {
                                    _ih.SyncInvoke(this, () =>
                                    {
                                        rCoupon.Bind(AppointmentDetailViewModel.AppointmentProductModel.CurrentTicket.Coupons, FillCoupon);
                                    });

                                });
                            }
                            else
                            {
                                rCoupon.Bind(AppointmentDetailViewModel.AppointmentProductModel.CurrentTicket.Coupons, FillCoupon);
                            }
                        });
                    }).Start();
                }
            }
            else
            {
                // Outside the baking versions the coupon button is hidden and the deposit is
                // read-only, so the amount from the appointment cannot be changed here.
                pbtnShowCoupon.Visible = false;
                txtDepositAmount.ReadOnly = true;
                cDepositAmount.Enabled = false;
            }

            // Focus and select-all are applied only to an editable deposit box, so the cashier can
            // type over the pre-filled amount.
            if (!txtDepositAmount.ReadOnly)
            {
                this.txtDepositAmount.Focus();
                this.txtDepositAmount.SelectAll();
            }

        }
        /// <summary>
        /// Registers every type-2 hotkey against this window's handle each time the form becomes
        /// active. This is what makes WM_HOTKEY reach WndProc.
        /// </summary>
        private void frmCashierDeposit_Activated(object sender, EventArgs e)
        {
            IHotKeyRepository repository = ObjectsContainer.GetObject<IHotKeyRepository>(false);
            List<HotKey> hotKeys = repository.GetByType(2);
            foreach (HotKey hotKey in hotKeys)
            {
                hotKey.RegisterHotKey(Handle);
            }
        }

        /// <summary>
        /// Unregisters the same type-2 hotkeys on deactivation so that they do not fire while
        /// another window has focus. It also closes any open AppTip popup.
        /// </summary>
        private void frmCashierDeposit_Deactivate(object sender, EventArgs e)
        {
            IHotKeyRepository repository = ObjectsContainer.GetObject<IHotKeyRepository>(false);
            List<HotKey> hotKeys = repository.GetByType(2);
            foreach (HotKey hotKey in hotKeys)
            {
                hotKey.UnregisterHotKey(Handle);
            }

            AppTip.Close();
        }

        #region 支付方式

        /// <summary>
        /// Loads the payment sorts and drops the ignored ids. If none remain, it shows a message
        /// and returns before any button is built. Otherwise the button building is queued on the
        /// UI thread at Background priority, so it runs after the load handler has finished.
        /// </summary>
        private void customPaymethod()
        {
            var paymentSorts = PaymentSortManager.InitializationPayment(1, true);
            _paymentSorts = paymentSorts.Where(t => !IngorePayment.Contains(t.Id)).ToList();

            if (!_paymentSorts.Any())
            {
                AppMessageBox.Show("没有可用支付方式，请到云后台设置!".Localize(), FormStartPosition.CenterScreen);
                return;
            }
            ThreadManager.OnUiThread(() =>
            {
                var allPayments = bindPaymentBySort(_paymentSorts);
                // Passes the filtered sort list to PaymentAdapter, so later lookups there see the
                // same set of methods as the buttons.
                PaymentAdapter.SetPaymentSort(_paymentSorts);
                IH.SyncInvoke(pnlPayment, () =>
                {
                    // Up to six buttons keep the designer height. Beyond six, buttons sit two per
                    // row at a 105-pixel pitch, minus a 10-pixel trailing gap. For example, 7
                    // buttons give ceil(3.5) = 4 rows, which is 4 × 105 − 10 = 410.
                    if (allPayments.Length > 6)
                    {
                        pnlPayment.Height = Convert.ToInt32(Math.Ceiling(allPayments.Length / 2.0)) * 105 - 10;
                    }
                    // Clearing before AddRange keeps buttons from an earlier call from piling up
                    // in the panel.
                    pnlPayment.Controls.Clear();
                    pnlPayment.Controls.AddRange(allPayments);

                    showPayMentScrollbarPosition();

                    // For a customer with a positive UId, the customer balance button is clicked
                    // in code, with null event args, so balance payment starts preselected when
                    // that method exists.
                    if (CurrentCustomer != null && CurrentCustomer.UId > 0)
                    {
                        if (_allPayments.ContainsKey("CustomerBalance"))
                        {
                            var cbPaymentButton = _allPayments["CustomerBalance"];
                            paymethod_Click(cbPaymentButton, null);
                        }
                    }
                });
            }, true, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Builds one payment button with fixed colors and layout. Tag carries the payment sort id,
        /// which identifies the method when it is clicked.
        /// </summary>
        private PosBar.PushButton createPaymethodOfButton(string name, PaymentSort ps, System.Drawing.Point point,
           Size size, System.Drawing.Font font, System.EventHandler click, string payName = null)
        {
            var button = new PosBar.PushButton();

            button.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            button.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(158)))), ((int)(((byte)(135)))));
            button.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            button.Font = font;
            button.ForeColor = System.Drawing.Color.White;
            button.GeneralColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(158)))), ((int)(((byte)(135)))));
            button.GradualAlign = PosBar.GradualMethod.Vertical;
            button.Gradualed = false;
            button.HeadLined = false;
            button.Location = point;
            button.Name = name;
            button.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            button.Size = size;
            button.TabStop = false;
            button.Tag = ps.Id;
            button.Text = ps.Text;
            button.TextDirection = PosBar.TextDirections.NorthEast;
            // Only a positive State sets Flag and swaps the caption. The caption becomes payName
            // when it is given, otherwise ShowText. A null or non-positive State keeps the plain
            // Text.
            if (ps.State > 0)
            {
                button.Flag = ps.State.Value;
                button.Text = payName ?? ps.ShowText;
            }

            // The caller's handler is attached before the button is returned, so every created
            // button is clickable once it is added to a panel.
            button.Click += click;
            return button;
        }

        #endregion
    }
}
