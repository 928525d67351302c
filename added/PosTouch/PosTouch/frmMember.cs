/*
 * Shows one member and takes balance recharges. The member comes from the constructor or from a
 * search by card number or phone. Every change of member goes through ShowCustomer, which fills
 * the labels and enables the member buttons only while a member is present. Recharge buttons route
 * through RechargeBalance, which stores a recharge record, calls the member account, then marks
 * the record done and updates the shown balance locally. The other buttons raise events that open
 * member-module pages for the current member; none is raised without a member.
 */
using System;
using System.Collections.Generic;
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

namespace PosTouch
{
    /// <summary>
    /// The member screen (会员信息), code half of 074 frmMember.cs: a member found by card number or phone,
    /// the member's number, name, phone, birthday, address, balance, points, discount, coupons and pass
    /// products, and the recharge of the balance (the amount and gift keyed in, paid by cash, WeChat,
    /// Alipay or UnionPay; or card to card). The pass products, coupons, point exchange, history, card
    /// return and editing open the member module's pages for the member, as ucCustomerDetail does.
    /// </summary>
    public partial class frmMember
    {
        private System.Windows.Forms.Panel pnlBody;
        private PosBar.PanelX pnlContent;
        private PosBar.PanelX pnlCustomerNumber;
        private PosBar.PushButton pbtnReadIC;
        private System.Windows.Forms.PictureBox pbClearText;
        private PosBar.WatermakTextBox txtCustomerNumber;
        private PosBar.PushButton btnCustomerChoose;
        private PosBar.PanelX pnlCustomerPassProduct;
        private PosBar.PushButton pbtnBackCard;
        private PosBar.PanelX pnlTicketPage;
        private PosBar.PushButton pbtnUnionPayBuyPass;
        private PosBar.PushButton pbtnBuyPassProd;
        private PosBar.PushButton pbtnTicketPrev;
        private PosBar.PushButton pbtnClosePassProduct;
        private PosBar.PushButton pbtnTicketNext;
        private PosBar.Repeater rCustomerPassProduct;
        private PosBar.PanelX pnlInfo;
        private PosBar.RepeaterItem riAddr;
        private System.Windows.Forms.Label lblAddr;
        private PosBar.RepeaterItem riBirthDay;
        private System.Windows.Forms.Label lblBirthDayVal;
        private PosBar.RepeaterItem riMobile;
        private System.Windows.Forms.Label lblMobileVal;
        private PosBar.RepeaterItem riPassProduct;
        private PosBar.PushButton pbtnShowPassProduct;
        private System.Windows.Forms.Label lblPassProduct;
        private PosBar.RepeaterItem riName;
        private System.Windows.Forms.Label lblNameVal;
        private PosBar.RepeaterItem riPoint;
        private PosBar.PushButton pbtnExCharge;
        private System.Windows.Forms.Label lblPointVal;
        private PosBar.RepeaterItem riCoupon;
        private PosBar.PushButton pbtnCoupon;
        private System.Windows.Forms.Label lblCoupon;
        private PosBar.RepeaterItem riCustomerDiscount;
        private System.Windows.Forms.Label lblCustomerDiscount;
        private PosBar.RepeaterItem riCustomerNumber;
        private System.Windows.Forms.Label lblCustomerNumber;
        private PosBar.PushButton pbtnTicketHistory;
        private PosBar.RepeaterItem riBalance;
        private PosBar.PushButton pbtnRecharge;
        private System.Windows.Forms.Label lblMoney;
        private System.Windows.Forms.TextBox txtRemark;
        private PosBar.PanelX pnlRight;
        private ucNumericKeypad ucNumericKeypad;
        private PosBar.PushButton pbtnBuyProductPass;
        private PosBar.PushButton pbtnTransfer;
        private PosBar.PushButton pbtnUnionPay;
        private PosBar.PushButton pbtnWxPay;
        private PosBar.PushButton pbtnAlipay;
        private PosBar.PushButton pbtnCash;
        private PosBar.PanelX pnlRecharge;
        private System.Windows.Forms.Label lblGift;
        private System.Windows.Forms.Label lblMoneySign;
        private System.Windows.Forms.TextBox txtGift;
        private System.Windows.Forms.TextBox txtCharge;
        private System.Windows.Forms.Label lblTitle;
        private PosBar.GoBackButton btnReturn;
        private PosBar.PushButton pbtnEditCustomer;
        private PosBar.PushButton pbtnTips;

        public frmMember()
        {
            InitializeComponent();
        }

        /// <summary>Opens the screen on a member already found.</summary>
        public frmMember(Customer customer) : this()
        {
            // Set before Load, so frmMember_Load shows this member at once.
            CurrentCustomer = customer;
        }

        /// <summary>The member shown.</summary>
        public Customer CurrentCustomer { get; private set; }

        /// <summary>
        /// Reading Handle would create the window handle, so before the handle exists the events
        /// get IntPtr.Zero instead.
        /// </summary>
        private IntPtr OwnerHandle => IsHandleCreated ? Handle : IntPtr.Zero;

        private void frmMember_Load(object sender, EventArgs e)
        {
            pnlRecharge.Visible = false;
            pnlCustomerPassProduct.Visible = false;
            // With no member yet, ShowCustomer blanks the labels and disables the member buttons.
            ShowCustomer();
        }

        private void frmMember_Shown(object sender, EventArgs e)
        {
            // The number box takes the focus only when there is no member, ready for typing or a
            // card reader.
            if (CurrentCustomer == null)
            {
                txtCustomerNumber.Focus();
            }
        }

        private void frmMember_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
            else if (e.KeyCode == Keys.Enter && txtCustomerNumber.Focused)
            {
                // Enter searches only from the number box; elsewhere it is left to the focused
                // control.
                e.Handled = true;
                SearchCustomer();
            }
        }

        /// <summary>Finds the member whose card number or phone is keyed in and shows it; false when none.</summary>
        internal bool SearchCustomer()
        {
            // Blank input returns false with no message and keeps the current member.
            var key = txtCustomerNumber.Text?.Trim();
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            Customer found;
            string msg;
            // A failed query or a null result keeps the shown member and shows the service's
            // message, or a generic not-found message when that is empty.
            if (!CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, key, out found, out msg) || found == null)
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "未找到会员！".Localize() : msg);
                return false;
            }
            CurrentCustomer = found;
            ShowCustomer();
            return true;
        }

        private void ShowCustomer()
        {
            var c = CurrentCustomer;
            // Every label falls back to empty text without a member, so clearing the member leaves
            // no stale values.
            bool has = c != null;
            lblCustomerNumber.Text = c?.Number ?? string.Empty;
            lblNameVal.Text = c?.Name ?? string.Empty;
            lblMobileVal.Text = c?.Tel ?? string.Empty;
            lblBirthDayVal.Text = c?.Birthday?.ToString("yyyy-MM-dd") ?? string.Empty;
            lblAddr.Text = c?.Address ?? string.Empty;
            lblMoney.Text = has ? c.Money.ToString("0.00") : string.Empty;
            lblPointVal.Text = has ? c.Point.ToString("0.##") : string.Empty;
            // The stored discount number is shown with a percent sign: 95 shows as "95%" and 9.5
            // as "9.5%".
            lblCustomerDiscount.Text = has ? c.Discount.ToString("0.##") + "%" : string.Empty;
            // The coupon count adds both coupon lists, each counting as zero when null.
            lblCoupon.Text = has ? ((c.CustomerCoupons?.Count ?? 0) + (c.CustomerCashCoupons?.Count ?? 0)).ToString() : string.Empty;
            // Member buttons are enabled only while a member is shown, and the recharge panel is
            // closed whenever the member is cleared.
            foreach (Control button in new Control[] { pbtnRecharge, pbtnCoupon, pbtnShowPassProduct, pbtnExCharge, pbtnTicketHistory, pbtnEditCustomer, pbtnBackCard })
            {
                button.Enabled = has;
            }
            if (!has)
            {
                pnlRecharge.Visible = false;
            }
        }

        private void btnCustomerChoose_Click(object sender, EventArgs e)
        {
            SearchCustomer();
        }

        /// <summary>An IC card reader types the card number into the number box: the box takes the focus.</summary>
        private void pbtnReadIC_Click(object sender, EventArgs e)
        {
            // The old number is cleared first so that the read number is not appended to it.
            txtCustomerNumber.Text = string.Empty;
            txtCustomerNumber.Focus();
        }

        private void pbClearText_Click(object sender, EventArgs e)
        {
            txtCustomerNumber.Text = string.Empty;
            // Clearing the text also drops the member, so all member buttons are disabled again.
            CurrentCustomer = null;
            ShowCustomer();
            txtCustomerNumber.Focus();
        }

        private void txtCustomerNumber_MouseClick(object sender, MouseEventArgs e)
        {
            txtCustomerNumber.SelectAll();
        }

        private void pbtnRecharge_Click(object sender, EventArgs e)
        {
            if (CurrentCustomer == null)
            {
                return;
            }
            // The button toggles the panel; each opening resets the amount to empty and the gift
            // to 0.00.
            pnlRecharge.Visible = !pnlRecharge.Visible;
            if (pnlRecharge.Visible)
            {
                txtCharge.Text = string.Empty;
                txtGift.Text = "0.00";
                txtCharge.Focus();
            }
        }

        private static decimal ParseAmount(string text)
        {
            decimal value;
            // Amounts are rounded to two places, and anything unparsable or not above zero counts
            // as zero: "12.346" gives 12.35 and "abc" gives 0.
            return decimal.TryParse(text?.Trim(), out value) && value > 0 ? Math.Round(value, 2) : decimal.Zero;
        }

        private void txtCharge_Click(object sender, EventArgs e)
        {
            txtCharge.SelectAll();
        }

        private void txtCharge_Leave(object sender, EventArgs e)
        {
            var amount = ParseAmount(txtCharge.Text);
            // On leaving, the amount is shown with two decimals ("50" becomes "50.00"), and an
            // unreadable or zero amount empties the box.
            txtCharge.Text = amount > 0 ? amount.ToString("0.00") : string.Empty;
        }

        /// <summary>Only an amount: what is not a number is taken out again.</summary>
        private void txtCharge_TextChanged(object sender, EventArgs e)
        {
            var text = txtCharge.Text;
            // Strips every character except digits and points. Several points can remain, and
            // ParseAmount then reads the text as zero.
            var kept = new string(text.Where(ch => char.IsDigit(ch) || ch == '.').ToArray());
            if (kept != text)
            {
                txtCharge.Text = kept;
                // Setting Text raises TextChanged again, which finds nothing to strip and stops;
                // the caret is put back at the end.
                txtCharge.SelectionStart = kept.Length;
            }
        }

        private void txtGift_Click(object sender, EventArgs e)
        {
            txtGift.SelectAll();
        }

        /// <summary>
        /// Recharges the member's balance with the amount and gift keyed in, paid by payMethod: the recharge is
        /// stored (state 0), sent to the member account, then marked done (state 1) and the balance shown
        /// again. False with the reason shown when it fails.
        /// </summary>
        internal bool RechargeBalance(string payMethod, int payMethodCode)
        {
            var customer = CurrentCustomer;
            // A missing member or a zero amount stops the recharge before anything is stored.
            var money = ParseAmount(txtCharge.Text);
            if (customer == null || money <= 0)
            {
                AppMessageBox.Show("请输入充值金额！".Localize());
                return false;
            }
            // The gift may be zero; a negative or unreadable gift counts as zero.
            var gift = ParseAmount(txtGift.Text);
            // The record is stored in state 0 before the account call, so a record left in state 0
            // is one whose account call did not succeed. The remark box's placeholder text is
            // stored as an empty remark.
            var recharge = new Recharge
            {
                Id = UIdGenerator.CreateNew(),
                CashierUId = SecurityContext.Cashier?.UId ?? 0,
                CustomerUId = customer.UId,
                Money = money,
                GiftMoney = gift,
                Createtime = DateTime.Now,
                PayMethod = payMethod,
                PayMethodCode = payMethodCode,
                remark = txtRemark.Text == "备注".Localize() ? string.Empty : txtRemark.Text,
                state = 0
            };
            // A missing repository or a refused insert stops the recharge before the member
            // account is touched.
            var repository = ObjectsContainer.GetObject<IRechargeRepository>(false);
            if (repository == null || !repository.AddRecharge(recharge))
            {
                AppMessageBox.Show("充值异常，请重试！".Localize());
                return false;
            }
            string msg;
            bool ok;
            // An exception from the account call is logged and handled as a failure with a generic
            // message.
            try
            {
                ok = CustomerManagerEx.Recharge(SecurityContext.Account, recharge, out msg, recharge.remark, "");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("会员充值出错：" + ex);
                ok = false;
                msg = "充值失败！".Localize();
            }
            if (!ok)
            {
                AppMessageBox.Show(msg);
                return false;
            }
            // The record is marked done only after the account call succeeds; the result of
            // ModifyRecharge is not checked.
            recharge.state = 1;
            repository.ModifyRecharge(recharge);
            // The shown balance is raised locally by amount plus gift without reloading the
            // member: 100.00 recharged with 50 and a gift of 10 shows 160.00.
            customer.Money += money + gift;
            pnlRecharge.Visible = false;
            ShowCustomer();
            AppMessageBox.Show("充值成功！".Localize());
            return true;
        }

        /// <summary>Recharges by the pay method: its code from the store's pay methods of that name, else defaultCode.</summary>
        private static void RechargeBy(frmMember form, PayMethod method, int defaultCode)
        {
            // The store's method is matched by its Text against the enum name, and the first match
            // wins.
            var sort = PaymentSortService.GetAllPaymentSort()?.FirstOrDefault(p => p.Text == method.ToString());
            // Code choice as for a deposit: PayMethodCode when nonzero, else the Id, and the given
            // default when the store has no such method.
            int code = sort == null ? defaultCode : (sort.PayMethodCode != 0 ? sort.PayMethodCode : Convert.ToInt32(sort.Id));
            form.RechargeBalance(method.ToString(), code);
        }

        private void pbtnCash_Click(object sender, EventArgs e)
        {
            // Cash always uses code 1, without looking at the store's pay methods.
            RechargeBalance(PayMethod.Cash.ToString(), 1);
        }

        private void pbtnWxPay_Click(object sender, EventArgs e)
        {
            RechargeBy(this, PayMethod.Wxpay, (int)PayMethod.Wxpay);
        }

        private void pbtnAlipay_Click(object sender, EventArgs e)
        {
            RechargeBy(this, PayMethod.Alipay, (int)PayMethod.Alipay);
        }

        private void pbtnUnionPay_Click(object sender, EventArgs e)
        {
            RechargeBy(this, PayMethod.银联卡, (int)PayMethod.银联卡);
        }

        /// <summary>Card to card (卡对卡充值): the member module's card-to-card page for the member.</summary>
        private void pbtnTransfer_Click(object sender, EventArgs e)
        {
            RaiseCustomer(CustomerOperationType.CardToCard);
        }

        private void RaiseCustomer(CustomerOperationType operation)
        {
            if (CurrentCustomer != null)
            {
                // Raised only with a member; OwnerHandle passes this window's handle, or zero
                // before the handle exists.
                new RequestCustomerEvent().RaiseEvent(new RequestCustomerArgs { Customer = CurrentCustomer, SelectorStyle = operation, OwnerHandle = OwnerHandle });
            }
        }

        private void ShowDetail(CustomerDetailOperationType operation)
        {
            if (CurrentCustomer != null)
            {
                new RequestCustomerDetailEvent().RaiseEvent(new RequestCustomerDetailArgs { Customer = CurrentCustomer, SelectorStyle = operation, OwnerHandle = OwnerHandle });
            }
        }

        private void BuyPassProduct()
        {
            if (CurrentCustomer != null)
            {
                new RequestRechargeEvent().RaiseEvent(new RequestRechargeArgs { Customer = CurrentCustomer, RechargeType = RechargeType.PassProduct, OwnerHandle = OwnerHandle });
            }
        }

        private void pbtnBuyPassProd_Click(object sender, EventArgs e)
        {
            BuyPassProduct();
        }

        private void pbtnBuyProductPass_Click(object sender, EventArgs e)
        {
            BuyPassProduct();
        }

        private void pbtnShowPassProduct_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.PassProduct);
        }

        /// <summary>The pass products' history pages (上一页/下一页 of the pass product panel).</summary>
        private void pbtnTicketPrev_Click(object sender, EventArgs e)
        {
            RaiseCustomer(CustomerOperationType.PassProductHistory);
        }

        private void pbtnTicketNext_Click(object sender, EventArgs e)
        {
            RaiseCustomer(CustomerOperationType.PassProductHistory);
        }

        private void pbtnCoupon_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.Coupon);
        }

        /// <summary>Points exchange (兑换).</summary>
        private void pnlExCharge_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.Point);
        }

        private void pbtnTicketHistory_Click(object sender, EventArgs e)
        {
            RaiseCustomer(CustomerOperationType.CustomerBalanceDetails);
        }

        /// <summary>Returning the card (退卡) is done on the member's detail page.</summary>
        private void pbtnBackCard_Click(object sender, EventArgs e)
        {
            RaiseCustomer(CustomerOperationType.CustomerDetails);
        }

        private void pbtnEditCustomer_Click(object sender, EventArgs e)
        {
            if (CurrentCustomer != null)
            {
                CustomerModuleEvent.Current.RaiseEvent(new CustomerModuleArgs(CurrentCustomer, CustomerEntrance.Default) { OwnerHandle = OwnerHandle });
                // The labels are refreshed from CurrentCustomer after the event is raised.
                ShowCustomer();
            }
        }

        private void pbtnTips_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.Default);
        }

        private void imgbtnReturn_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
