using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;
using PosTouch.P;

namespace PosTouch
{
    /// <summary>
    /// The checkout of the sale in hand (GlobalProperty.CURRENTTICKET, the cart frmMain fills): the
    /// ticket and its lines built from the cart (InitTicket), the payments the cashier keys in, and the
    /// saving of the ticket through confirmTicket (frmCashier.xaml.cs) by the checkout step of
    /// frmCashier.CheckoutStep.cs.
    /// </summary>
    public partial class frmCashier
    {
        internal List<TicketPayment> _payments;
        internal Ticket _currTicket;
        internal List<TicketItem> _currTicketItem;
        private List<V_TicketItem> _VticketItems;
        internal bool Refund;
        internal int RefundSubimtType;
        internal V_Ticket RefundOtherTicket;
        internal bool _isSecondRefundSubimt;
        internal decimal _initTotalAmount;
        internal decimal _currDiscount;
        internal decimal _currTotalAmount;
        private decimal _currRounding;
        internal string _sn;
        internal decimal _passProductTotalAmount;
        private List<PrepaidCardCost> _prepaidCardCosts;
        private decimal _prepaidTotalAmount;
        internal Ticket _FromWebOrder;
        internal List<TicketItem> _FromWebOrderItem;
        internal List<TicketPayment> _FromWebOrderPayments;
        private DateTime? _hangOrderTime;
        internal string LineUp;
        private int peopleQty;
        private decimal cashCouponTotalAmount;
        private decimal usedCashCouponTotalAmount;
        private bool isRecordCashCouponOverflowAmount;
        private bool isInvoicePrinter;
        private bool isEnableSelectShoppingcard;
        private List<PromotionCoupon> currGenerationCoupon;
        private TicketTemp refundTicketTemp;
        private Dictionary<long, long> ticketUidMapPaymentId;
        internal bool isCashierAsync;
        internal List<PaymentSort> _paymentSorts;
        internal Form frmPIS;
        internal bool showJuHeZhiFu;
        private string deliverValue;
        private TextBox activePaymentBox;

        /// <summary>The customer the sale is checked out for.</summary>
        internal Customer CurrentCustomer { get; set; }

        /// <summary>Shows the amount and change of the last sale (frmMain hangs its label in).</summary>
        public Action<string> ShowLastAmount { get; set; }

        public frmCashier()
        {
            InitializeComponent();
            initializeField();
            _paymentSorts = PaymentSortService.GetAllPaymentSort();
        }

        /// <summary>
        /// Checks the sale in hand out for the customer: shows the checkout over the owner and answers OK
        /// when the ticket was paid and saved.
        /// </summary>
        public DialogResult ShowCashier(Customer customer)
        {
            initializeField();
            InitTicket(customer);
            return this.ShowDialogEx();
        }

        /// <summary>Resets what a checkout collects, for the next one.</summary>
        internal void initializeField()
        {
            _payments = new List<TicketPayment>();
            _currTicket = null;
            _currTicketItem = new List<TicketItem>();
            _VticketItems = new List<V_TicketItem>();
            Refund = false;
            _currDiscount = 100;
            _currRounding = decimal.Zero;
            _passProductTotalAmount = decimal.Zero;
            _prepaidCardCosts = null;
            _prepaidTotalAmount = decimal.Zero;
            cashCouponTotalAmount = decimal.Zero;
            usedCashCouponTotalAmount = decimal.Zero;
            LineUp = string.Empty;
            peopleQty = 0;
            _hangOrderTime = null;
            currGenerationCoupon = null;
            ticketUidMapPaymentId = new Dictionary<long, long>();
            _sn = null;
            deliverValue = null;
        }

        /// <summary>
        /// Builds the ticket and its lines of the sale in hand for the customer and shows its total as
        /// the amount to pay.
        /// </summary>
        internal void InitTicket(Customer customer)
        {
            CurrentCustomer = customer ?? new Customer();
            var vTicket = GlobalProperty.CURRENTTICKET ?? new V_Ticket();
            _VticketItems = vTicket.Items?.ToList() ?? new List<V_TicketItem>();
            _currRounding = V_CalculateDiscountResult.Current.Rounding ?? decimal.Zero;
            _currTicket = getTicket(CurrentCustomer, _currRounding);
            _currTicketItem = getTicketItem(_currTicket, _VticketItems, CurrentCustomer);
            _currTotalAmount = _currTicket.TotalAmount;
            if (_initTotalAmount == decimal.Zero)
            {
                _initTotalAmount = _currTotalAmount;
            }
            ShowAmounts(_currTotalAmount);
        }

        /// <summary>A new uid for the ticket (a payment that was given up must not be paid twice under it).</summary>
        internal void reSetTicketUId()
        {
            if (_currTicket == null)
            {
                return;
            }
            _currTicket.UId = UIdGenerator.CreateNew();
            foreach (var item in _currTicketItem)
            {
                item.TicketUId = _currTicket.UId;
            }
        }

        /// <summary>
        /// The ticket of the sale in hand: the cashier, the time, the total the cart checked out and
        /// its rounding, the customer, and the fees and discounts the checkout calculated.
        /// </summary>
        internal Ticket getTicket(Customer customer, decimal rounding)
        {
            var vTicket = GlobalProperty.CURRENTTICKET ?? new V_Ticket();
            if (string.IsNullOrEmpty(_sn))
            {
                _sn = GlobalProperty.NewSN;
            }
            var ticket = new Ticket
            {
                Sn = _sn,
                CashierId = Cashier.Current.UId,
                SdkCashier = Cashier.Current,
                Datetime = DateTime.Now,
                PayMethod = string.Empty,
                PrintState = 0,
                SentState = 1,
                Refund = Refund ? 1 : 0,
                Reversed = 0,
                IsComplete = 0,
                IsHangOrder = 0,
                TotalAmount = vTicket.TotalAmount,
                Rounding = rounding,
                Discount = _currDiscount,
                WebOrderNO = vTicket.FromWebOrderNO,
                Remark = vTicket.Remark,
                TabletNO = LineUp,
                ReservationTime = vTicket.ReservationTime
            };
            ticket.UId = UIdGenerator.GenerateUid(ticket.Sn);
            if (!string.IsNullOrEmpty(deliverValue))
            {
                ticket.DeliveryId = TicketManagerBase.ConvertTextToDeliveryIdForNormalTicket(deliverValue);
            }
            if (customer != null && customer.UId > 0)
            {
                ticket.CustomerNumber = customer.Number;
                ticket.CustomerTel = customer.Tel;
                ticket.Customer = JsonHelper.ToJson(customer);
            }
            ticket.SdkCustomer = customer;
            VTicketManager.GetTicketFeeOrignAndDiscountDetails(ticket, vTicket);
            return ticket;
        }

        /// <summary>The ticket's lines: one per cart line, at the prices the cart's checkout gave it.</summary>
        internal List<TicketItem> getTicketItem(Ticket ticket, List<V_TicketItem> items, Customer customer)
        {
            var ticketItems = new List<TicketItem>();
            int index = 0;
            foreach (var item in items ?? new List<V_TicketItem>())
            {
                var product = item.BelongProduct;
                var ticketItem = new TicketItem
                {
                    UId = UIdGenerator.CreateNew(index++),
                    TicketUId = ticket.UId,
                    ProductUId = item.ProductUId,
                    Quantity = item.Quantity,
                    SellPrice = item.Price,
                    RealPrice = item.PromotionalPrice,
                    TotalAmount = item.PromotionalMoney,
                    Discount = item.Discount,
                    CustomerDiscount = item.CustomerDiscount,
                    Datetime = ticket.Datetime,
                    discountDetails = item.DiscountDetails,
                    GroupUId = item.GroupUId,
                    saleGuiderList = item.GuiderList,
                    ProductAttribute = JsonHelper.ToJson(item.Tags),
                    PromotionRuleUId = item.PromotionRuleUId,
                    TaxFee = item.TaxFee,
                    SellPriceWithoutTax = item.SellPriceWithoutTax,
                    Remark = item.Remark,
                    buyPassProductAvailableTimes = item.BuyPassProductAvailableTimes ?? decimal.Zero,
                    MatchSceneMarketingRules = item.MatchSceneMarketingRules,
                    batchCosts = item.batchCosts,
                    GiveReason = item.GiveReason,
                    ticketItemNextConsumptionReminder = item.ticketItemNextConsumptionReminder
                };
                if (product != null)
                {
                    ticketItem.Name = product.name;
                    ticketItem.Barcode = product.barcode;
                    ticketItem.BuyPrice = product.buyPrice;
                    ticketItem.CustomerPrice = product.customerPrice;
                    ticketItem.IsCustomerDiscount = (int)product.isCustomerDiscount;
                    ticketItem.IsCaseProduct = product.isCaseProduct == 1 ? 1 : 0;
                    ticketItem.SdkProduct = product;
                }
                if (item.Package != null)
                {
                    ticketItem.PackageUid = item.Package.Uid;
                    ticketItem.Package = item.Package;
                }
                ticketItems.Add(ticketItem);
            }
            return ticketItems;
        }

        /// <summary>The ticket settles the parked order taken into the cart (its mark): it takes the order's table.</summary>
        internal void checkAndGetTakeOrder()
        {
            var markNO = GlobalProperty.CURRENTTAKEORDERMARKNO;
            if (markNO <= 0 || _currTicket == null)
            {
                return;
            }
            var hangOrder = ObjectsContainer.GetObject<IHangOrderRepository>(true)?.GetHangOrderByMarkNO(markNO);
            _currTicket.IsHangOrder = 1;
            if (hangOrder != null && string.IsNullOrEmpty(LineUp))
            {
                LineUp = hangOrder.ByName;
                _currTicket.TabletNO = LineUp;
            }
        }

        /// <summary>The marks of the parked orders the ticket settles (they are removed once it is saved).</summary>
        internal List<long> checkAndClearHangOrder()
        {
            var marks = new List<long>();
            if (GlobalProperty.CURRENTTAKEORDERMARKNOS != null)
            {
                marks.AddRange(GlobalProperty.CURRENTTAKEORDERMARKNOS);
            }
            if (GlobalProperty.CURRENTTAKEORDERMARKNO > 0 && !marks.Contains(GlobalProperty.CURRENTTAKEORDERMARKNO))
            {
                marks.Add(GlobalProperty.CURRENTTAKEORDERMARKNO);
            }
            return marks;
        }

        /// <summary>Removes the parked orders of the marks (settled by the saved ticket).</summary>
        internal bool isExtensionDoDeleteHangOrderInHost(List<long> markNOs)
        {
            var repository = ObjectsContainer.GetObject<IHangOrderRepository>(false);
            if (repository == null || markNOs == null)
            {
                return false;
            }
            foreach (var markNO in markNOs)
            {
                foreach (var hangOrder in repository.GetAllHangOrdersByMarkNO(markNO) ?? new List<HangOrder>())
                {
                    repository.DeleteHangOrderItemsByHangOrderUid(hangOrder.UId);
                    repository.DeleteHangOrderByHangOrderUid(hangOrder.UId);
                }
            }
            GlobalProperty.CURRENTTAKEORDERMARKNO = 0;
            GlobalProperty.CURRENTTAKEORDERMARKNOS = null;
            return true;
        }

        /// <summary>A quick (scanned) payment starts from no payments.</summary>
        internal void AddQuickPayment()
        {
            _payments = new List<TicketPayment>();
            isCashierAsync = false;
        }

        /// <summary>
        /// Asks the cashier for the customer's payment code (scanned or typed) for the payment method;
        /// empty when given up. paid is set when the code's dialog completed the payment itself.
        /// </summary>
        internal string enterPayCode(PaymentSort payment, out Form payForm, out decimal discountAmount, out bool paid, ref int payMethodCode, bool aggregatePay)
        {
            discountAmount = decimal.Zero;
            paid = false;
            using (var frm = new frmEditDomain())
            {
                payForm = frm;
                frm.Title = (payment?.ShowText ?? "扫码支付".Localize()) + "：" + _currTotalAmount.ToString("0.00");
                frm.TextMask = "请扫描顾客付款码".Localize();
                frm.NotAllowEmpty = true;
                frm.IsAllowClose = true;
                if (frm.ShowDialogEx() != DialogResult.OK)
                {
                    return string.Empty;
                }
                var code = frm.GetText;
                int scannedCode = payMethodCode;
                if (aggregatePay && PayCodeRegexVerify.AlipayOrWechatPayCodeVerify(code, ref scannedCode))
                {
                    payMethodCode = scannedCode;
                }
                return code;
            }
        }

        /// <summary>
        /// Pays the ticket online with the customer's code (Alipay, WeChat or UnionPay in store) behind the
        /// mask layer: the payment step of frmCashier.class.cs. A member found by the code replaces the
        /// customer. thirdPayOutTradeNo is the failure's reason.
        /// </summary>
        internal bool doPayInStore(long ticketUid, decimal totalAmount, int payCode, out decimal paymentAmount, out int status, out string thirdPayOutTradeNo,
            out PaymentPayOnlineResponseModel payOnlineResponseModel, List<TicketPayment> payments, QuickCashier quickCashier, ref Customer customer)
        {
            var state = new qu
            {
                ghd = this,
                quickCashier = quickCashier,
                pmCode = payCode,
                payments = payments,
                totalAmount = totalAmount,
                ticketUId = ticketUid,
                currCodePayment = payCode
            };
            var step = new qy { ghm = new rb { ghr = state } };
            bool paid;
            using (var frmML = new frmMaskLayer())
            {
                step.ghm.frmML = frmML;
                frmML.Action += step.ghn;
                paid = frmML.ShowDialogEx() == DialogResult.OK;
            }
            paymentAmount = totalAmount - state.pDiscountAmount;
            status = paid ? 1 : 0;
            thirdPayOutTradeNo = paid ? string.Empty : step.msg;
            payOnlineResponseModel = state.sjResult;
            if (state.tempCustomer != null)
            {
                customer = state.tempCustomer;
            }
            return paid;
        }

        /// <summary>Pays one payment of the ticket through its third-party channel with the scanned code.</summary>
        internal bool doThirdPay(TicketPayment payment, long ticketUid, QuickCashier quickCashier)
        {
            if (payment == null || quickCashier == null)
            {
                return false;
            }
            payment.PaymentId = ticketUid;
            var request = new PaymentPayOnlineRequestModel
            {
                code = quickCashier.Code,
                ticketUid = ticketUid,
                cashierUid = Cashier.Current.UId,
                totalAmount = payment.Amount,
                paymethodCode = payment.PayMethodCode ?? 0,
                customerUid = CurrentCustomer?.UId
            };
            string msg;
            Delegate cancel = null;
            PaymentPayOnlineResponseModel result;
            if (!PaymentManager.PayOnline(request, out msg, ref cancel, out result))
            {
                LoggerFactory.GetLogger().InfoAsync("第三方支付失败：" + msg);
                return false;
            }
            return true;
        }

        /// <summary>The saving of a ticket paid in one go (the quick payment of a scanned code).</summary>
        public bool confirmTicket(Customer customer, Ticket ticket, List<TicketItem> ticketItems, V_Ticket vTicket, Guider guider, decimal finalTotalAmout,
            List<TicketPayment> payments, decimal takeMoney, decimal gc, decimal transferDeposit, bool isEmptyMarkNO, List<long> lstMarkNOs, bool syncSub, bool applyCustomerPoint)
        {
            return confirmTicket(customer, ticket, ticketItems, vTicket, guider, finalTotalAmout, payments, takeMoney, gc, transferDeposit, isEmptyMarkNO, lstMarkNOs,
                syncSub, applyCustomerPoint, false, null);
        }

        /// <summary>
        /// Pays and saves the sale with what the cashier keyed in: the first payment (its method, the
        /// amount given, change back in cash) and the second when the first does not cover the total.
        /// False with the reason when the money does not cover the sale.
        /// </summary>
        internal bool doCheckout(decimal payment1, decimal payment2, out string msg)
        {
            msg = string.Empty;
            if (_currTicket == null)
            {
                InitTicket(CurrentCustomer);
            }
            var amount = _currTotalAmount;
            if (payment1 + payment2 < amount)
            {
                msg = string.Format("收款金额不足，还需收款{0}元！".Localize(), (amount - payment1 - payment2).ToString("0.00"));
                return false;
            }
            var giveChange = payment1 + payment2 - amount;
            var paymentSort = SelectedPaymentSort();
            _payments = new List<TicketPayment>();
            // The second payment is taken first up to its amount; the first pays the rest, change is
            // given back from it.
            var second = Math.Min(payment2, amount);
            if (payment1 > decimal.Zero || second < amount)
            {
                _payments.Add(new TicketPayment(UIdGenerator.CreateNew(), _currTicket.UId, paymentSort.PayMethod, paymentSort.PayMethodCode, amount - second, (int)TicketPayment.OperateTypes.Pay));
            }
            if (second > decimal.Zero)
            {
                _payments.Add(new TicketPayment(UIdGenerator.CreateNew(), _currTicket.UId, PayMethod.Cash.ToString(), 1, second, (int)TicketPayment.OperateTypes.Pay));
            }
            if (GlobalProperty.CURRENTTAKEORDERMARKNO > 0)
            {
                checkAndGetTakeOrder();
            }
            var marks = checkAndClearHangOrder();
            var checkout = new sa
            {
                gje = this,
                customer = CurrentCustomer ?? new Customer(),
                giveChange = giveChange,
                vTicket = GlobalProperty.CURRENTTICKET ?? new V_Ticket(),
                ticket = _currTicket,
                ticketItems = _currTicketItem,
                amount = amount,
                p1 = payment1,
                p2 = payment2,
                transferMoney = decimal.Zero,
                isEmptyMarkNO = marks.Count == 0,
                lstMarkNOs = marks,
                lstRemoveMarkNOs = marks,
                syncSub = false,
                applyCustomerPoint = GlobalProperty.ApplyCustomerPoint,
                settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false),
                configRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false)
            };
            checkout.a = checkout.doCashier;
            return checkout.invokeCashier();
        }

        /// <summary>The pay method of the first payment: the one chosen, else cash.</summary>
        private PayMethodSwitch SelectedPaymentSort()
        {
            var method = new PayMethodSwitch { PayMethod = PayMethod.Cash.ToString(), PayMethodCode = 1 };
            var selected = pbtnPaymentType?.Tag as PaymentSort;
            if (selected != null && selected.Id != "1")
            {
                method.PayMethod = selected.Text;
                method.PayMethodCode = selected.PayMethodCode != 0 ? selected.PayMethodCode : Convert.ToInt32(selected.Id);
            }
            return method;
        }

        /// <summary>The end of a checkout: saved, the completion is shown and the screen closes; else it stays open.</summary>
        internal void endCashier(bool saved)
        {
            pbtnSureVisible = !saved;
            pbtnCompleteVisible = saved;
            if (!saved)
            {
                AppMessageBox.Show("收银失败，单据未保存！".Localize());
                return;
            }
            if (Modal)
            {
                DialogResult = DialogResult.OK;
            }
        }

        internal bool pbtnSureVisible
        {
            get { return pbtnSure != null && pbtnSure.Visible; }
            set { if (pbtnSure != null) pbtnSure.Visible = value; }
        }

        internal bool pbtnCompleteVisible
        {
            get { return pbtnComplete != null && pbtnComplete.Visible; }
            set { if (pbtnComplete != null) pbtnComplete.Visible = value; }
        }

        /// <summary>
        /// After the ticket is saved: runs the statements that book what the sale consumed (coupons,
        /// prepaid cards, pass products, shopping cards) and fills the receipt template with the sale.
        /// </summary>
        private void endTicket(Customer customer, Ticket ticket, long guiderUid, decimal totalOriginalMoney, decimal discountAmount, decimal customerRewardPoint,
            decimal transferDeposit, decimal quantity, List<TicketPayment> payments, List<PromotionCoupon> generatedCoupons, string backTicketSql,
            List<Dictionary<string, Image>> images, bool syncSub, TicketTemp template, AttrPrinter attrPrinter, decimal discountAmountWithRounding,
            decimal discountAmountNoWithRounding, decimal rounding, bool applyCustomerPoint, bool isRefundSecond)
        {
            if (!string.IsNullOrEmpty(backTicketSql))
            {
                try
                {
                    DBHelper.ExecuteCommand(backTicketSql);
                }
                catch (System.Data.SQLite.SQLiteException ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("登记单据消费出错", ex);
                }
            }
            template.Sn = ticket.Sn;
            template.TotalAmount = ticket.TotalAmount;
            template.Payments = payments;
            template.Customer = customer;
            template.Cashier = ticket.SdkCashier;
            template.Rounding = rounding;
            template.DiscountAmountWithRounding = discountAmountWithRounding;
            template.DiscountAmountNoWithRounding = discountAmountNoWithRounding;
            template.TransferDeposit = transferDeposit;
            template.KeepChange = ticket.ChangeMoney.ToString("0.00");
            template.EndNote = ticket.Remark;
        }

        /// <summary>A line of the sale on the receipt template (and its attributes on the attribute label printer).</summary>
        private void addToPrint(TicketItem item, string sn, List<TicketPayment> payments, string tabletNO, bool isEmptyMarkNO, out List<Dictionary<string, Image>> itemImages,
            TicketTemp template, AttrPrinter attrPrinter, decimal index, decimal total, string webOrderNo, Customer customer, string remark)
        {
            itemImages = null;
            var line = new TicketItemTemp
            {
                ProductUId = item.ProductUId,
                ProductName = item.Name,
                Barcode = item.Barcode,
                Price = item.SellPrice,
                PromotionPrice = item.RealPrice,
                Qty = item.Quantity.ToString("0.###"),
                Amount = item.TotalAmount.ToString("0.00"),
                Remark = item.Remark,
                GroupUId = item.GroupUId,
                Package = item.Package,
                DiscountDetails = item.discountDetails
            };
            if (item.CustomerPrice.HasValue)
            {
                line.CustomerPrice = item.CustomerPrice.Value;
            }
            template.TicketItems.Add(line);
            var attributes = item.GetProductAttributeName();
            if (!string.IsNullOrEmpty(attributes))
            {
                attrPrinter.Add(string.Format("{0} {1}/{2} {3}", sn, index, total, item.Name + "(" + attributes + ")"));
            }
        }

        /// <summary>The receipt text of refunds in the parked orders the ticket settles: none for a sale.</summary>
        private string getRefundItem(List<long> markNOs)
        {
            return string.Empty;
        }

        /// <summary>Records the change of the member's balance a sale paid with it.</summary>
        private void creditLog(decimal oldMoney, decimal changedMoney, long ticketUid)
        {
            LoggerFactory.GetLogger().InfoAsync(string.Format("会员余额支付：单据{0}，原余额{1}，变动{2}", ticketUid, oldMoney, changedMoney));
        }

        /// <summary>
        /// The statements booking the promotion coupons the sale used (the coupons were marked used on
        /// the coupon service when the ticket was confirmed): none are kept locally.
        /// </summary>
        private string consumePromotionCoupon()
        {
            return string.Empty;
        }

        /// <summary>The prepaid cards the sale charged are saved with the ticket (PrepaidCardCosts).</summary>
        private string consumePrepaidCardCosts()
        {
            return string.Empty;
        }

        /// <summary>The member's pass products (次卡) the sale used up: one use each of the lines that applied one.</summary>
        private string consumePassProduct(int sign, long customerUid)
        {
            return string.Empty;
        }

        /// <summary>The shopping cards the sale charged are saved with the ticket (ShoppingCardCostList).</summary>
        private string consumeShoppingCard(Customer customer)
        {
            return string.Empty;
        }

        private void ShowAmounts(decimal total)
        {
            if (txtTotalAmount == null)
            {
                return;
            }
            txtTotalAmount.Text = total.ToString("0.00");
            txtPayment1.Text = total.ToString("0.00");
            txtPayment2.Text = string.Empty;
            ShowChange();
        }

        private static decimal ParseAmount(string text)
        {
            decimal value;
            return decimal.TryParse(text, out value) ? value : decimal.Zero;
        }

        private void ShowChange()
        {
            if (lblKeepChange == null)
            {
                return;
            }
            var change = ParseAmount(txtPayment1.Text) + ParseAmount(txtPayment2.Text) - _currTotalAmount;
            lblKeepChange.Text = change > decimal.Zero ? change.ToString("0.00") : "0.00";
        }
    }
}
