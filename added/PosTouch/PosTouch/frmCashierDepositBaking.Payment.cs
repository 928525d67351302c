using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PosBar;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;

namespace PosTouch
{
    /// <summary>
    /// Taking the deposit of a cake order (收定金), the code half of frmCashierDepositBaking that its
    /// designer wires (the part's other half loads the form, its hot keys and the pay-method buttons).
    /// Held in no part; written as the sibling deposit form (frmCashierDeposit) and the checkout
    /// (frmCashier) take their payments: the order's total from its lines (less the discount keyed in),
    /// the deposit to take now, the first payment by the pay method chosen (组合 lets two methods share
    /// it: the second box is then the second method's part, else it is cash), the change shown, the
    /// keypad typing into the box in use. 确认 checks that the payments cover the deposit and writes the
    /// deposit, its payments, the total and the amount still to pay on the order
    /// (AppointmentDetailViewModel, Appointment), then answers OK.
    /// </summary>
    public partial class frmCashierDepositBaking
    {
        private static readonly InvokeHelper IH = new InvokeHelper();

        private TextBox activeBox;
        private decimal _initTotalAmount;
        private decimal _totalAmount;
        private decimal? _discountRate;

        /// <summary>The payments taken (after OK).</summary>
        internal List<TicketPayment> Payments { get; private set; } = new List<TicketPayment>();

        /// <summary>The change given back (after OK).</summary>
        internal decimal ChangeMoney { get; private set; }

        /// <summary>The member's password keyed in (balance payments).</summary>
        internal string CustomerPassword { get; private set; }

        private TextBox ActiveBox => activeBox ?? txtPayment1;

        private static decimal ParseAmount(string text)
        {
            decimal value;
            return decimal.TryParse(text?.Trim(), out value) && value > 0 ? value : decimal.Zero;
        }

        private decimal DepositAmount => IsH5Appointment ? H5AppointmentPayAmount : ParseAmount(txtDepositAmount.Text);

        /// <summary>The pay method of the second box: the second method chosen in 组合, else cash.</summary>
        private PayMethod SecondPaymethod => showJuHeZhiFu && _currPayment.Count > 1 ? _currPayment[1] : PayMethod.Cash;

        /// <summary>
        /// The order's total: the amount booked on it, or the sum of its lines, less the discount rate
        /// (percent) keyed in.
        /// </summary>
        private void BakingComputeTotalAmount(AppointmentDetailViewModel detail)
        {
            if (detail.AppointAmount.HasValue && detail.AppointAmount.Value > 0 && !detail.AppointDiscount.HasValue)
            {
                _initTotalAmount = detail.AppointAmount.Value;
            }
            else
            {
                _initTotalAmount = (detail.AppointmentProducts ?? new List<AppointmentProduct>()).Sum(p => p.sellPrice * p.quantity);
            }
            if (!_discountRate.HasValue && detail.AppointDiscount.HasValue)
            {
                _discountRate = detail.AppointDiscount;
            }
            ApplyDiscount();
        }

        private void ApplyDiscount()
        {
            _totalAmount = _discountRate.HasValue
                ? Math.Round(_initTotalAmount * _discountRate.Value / 100, 2, MidpointRounding.AwayFromZero)
                : _initTotalAmount;
            txtTotalAmount.Text = _totalAmount.ToString("0.00");
            ShowChange();
        }

        private void ShowChange()
        {
            var change = ParseAmount(txtPayment1.Text) + ParseAmount(txtPayment2.Text) - DepositAmount;
            lblKeepChange.Text = (change > 0 ? change : decimal.Zero).ToString("0.00");
        }

        #region pay methods

        /// <summary>One button per pay method, two in a row (the part's createPaymethodOfButton draws them).</summary>
        private Control[] bindPaymentBySort(List<PaymentSort> paymentSorts)
        {
            _allPayments.Clear();
            var buttons = new List<Control>();
            var font = new Font("宋体".Localize(), 12f, FontStyle.Bold);
            int width = Math.Max(60, (pnlPayment.Width - 10) / 2);
            var size = new Size(width, 95);
            for (int i = 0; i < paymentSorts.Count; i++)
            {
                var ps = paymentSorts[i];
                var point = new Point((i % 2) * (width + 10), (i / 2) * 105);
                var button = createPaymethodOfButton("pbtn" + ps.Id, ps, point, size, font, paymethod_Click);
                if (!string.IsNullOrEmpty(ps.Text) && !_allPayments.ContainsKey(ps.Text))
                {
                    _allPayments.Add(ps.Text, button);
                }
                buttons.Add(button);
            }
            return buttons.ToArray();
        }

        /// <summary>The pay-method panel scrolls when its buttons are taller than their container.</summary>
        private void showPayMentScrollbarPosition()
        {
            pnlPaymentContainer.AutoScroll = pnlPayment.Height > pnlPaymentContainer.Height;
        }

        private static bool TryGetPayMethod(PaymentSort ps, out PayMethod method)
        {
            method = PayMethod.Cash;
            return ps != null && !string.IsNullOrEmpty(ps.Text) && Enum.TryParse(ps.Text, true, out method);
        }

        /// <summary>
        /// A pay-method button: the first payment is taken by it; in 组合 it joins (or leaves) the
        /// methods sharing the payment, two at most.
        /// </summary>
        private void paymethod_Click(object sender, EventArgs e)
        {
            var button = sender as PushButton;
            var ps = PaymentAdapter.GetPaymentSort(button?.Tag as string);
            PayMethod method;
            if (!TryGetPayMethod(ps, out method))
            {
                return;
            }
            if (showJuHeZhiFu)
            {
                if (_currPayment.Contains(method))
                {
                    int index = _currPayment.IndexOf(method);
                    _currPayment.RemoveAt(index);
                    _currPaymentPushButton.RemoveAt(index);
                }
                else
                {
                    if (_currPayment.Count == 2)
                    {
                        _currPayment.RemoveAt(1);
                        _currPaymentPushButton.RemoveAt(1);
                    }
                    _currPayment.Add(method);
                    _currPaymentPushButton.Add(button);
                }
            }
            else
            {
                _currPayment.Clear();
                _currPaymentPushButton.Clear();
                _currPayment.Add(method);
                _currPaymentPushButton.Add(button);
            }
            foreach (var item in _allPayments.Values)
            {
                item.Gradualed = _currPaymentPushButton.Contains(item);
            }
            CurrentBtn = button;
            cPayment1.Text = (_currPayment.Count > 0 ? PaymentName(_currPayment[0]) : "收款".Localize()) + "：";
            cPayment2.Text = PaymentName(SecondPaymethod) + "：";
            pnlCustomerPwd.Visible = _currPayment.Contains(PayMethod.CustomerBalance) && CurrentCustomer != null && CurrentCustomer.UId > 0;
        }

        private string PaymentName(PayMethod method)
        {
            var ps = _paymentSorts?.FirstOrDefault(t => string.Equals(t.Text, method.ToString(), StringComparison.OrdinalIgnoreCase));
            return ps?.ShowText ?? method.ToString().Localize();
        }

        /// <summary>组合: two pay methods share the payment (the second box is the second method's part).</summary>
        private void pbtnPaymentType_Click(object sender, EventArgs e)
        {
            showJuHeZhiFu = !showJuHeZhiFu;
            pbtnPaymentType.Gradualed = showJuHeZhiFu;
            if (!showJuHeZhiFu && _currPayment.Count > 1)
            {
                _currPayment.RemoveRange(1, _currPayment.Count - 1);
                _currPaymentPushButton.RemoveRange(1, _currPaymentPushButton.Count - 1);
            }
            foreach (var item in _allPayments.Values)
            {
                item.Gradualed = _currPaymentPushButton.Contains(item);
            }
            cPayment2.Text = PaymentName(SecondPaymethod) + "：";
        }

        private void btnMore_Click(object sender, EventArgs e)
        {
            pMore.Visible = !pMore.Visible;
        }

        private void btnPaymenPanelClose_Click(object sender, EventArgs e)
        {
            pMore.Visible = false;
        }

        private void pMore_VisibleChanged(object sender, EventArgs e)
        {
            if (pMore.Visible)
            {
                pMore.BringToFront();
            }
            if (btnPaymenPanelClose != null)
            {
                btnPaymenPanelClose.Visible = pMore.Visible;
            }
        }

        #endregion

        #region taking the deposit

        /// <summary>
        /// Takes the deposit with the amounts keyed in: false with the reason when they do not cover it;
        /// else Payments holds the first method's part (the deposit less the second box's part) and the
        /// second box's part, and ChangeMoney what is over.
        /// </summary>
        internal bool TakeDeposit(decimal payment1, decimal payment2, out string msg)
        {
            msg = null;
            var deposit = DepositAmount;
            if (deposit <= 0)
            {
                msg = "定金金额必须大于0！".Localize();
                return false;
            }
            if (_totalAmount > 0 && deposit > _totalAmount)
            {
                msg = "定金不能大于订单总额！".Localize();
                return false;
            }
            if (payment1 + payment2 < deposit)
            {
                msg = string.Format("收款金额不足，还需收款{0}元！".Localize(), (deposit - payment1 - payment2).ToString("0.00"));
                return false;
            }
            var first = _currPaymethod;
            var second = SecondPaymethod;
            var secondPart = Math.Min(payment2, deposit);
            var firstPart = deposit - secondPart;
            if (first == PayMethod.CustomerBalance && firstPart > 0)
            {
                if (CurrentCustomer == null || CurrentCustomer.UId <= 0)
                {
                    msg = "请先选择会员！".Localize();
                    return false;
                }
                if (firstPart > CurrentCustomer.Money)
                {
                    msg = "会员余额不足！".Localize();
                    return false;
                }
            }
            var payments = new List<TicketPayment>();
            if (firstPart > 0)
            {
                payments.Add(new TicketPayment(UIdGenerator.CreateNew(), 0, first.ToString(), PaymentCode(first), firstPart, (int)TicketPayment.OperateTypes.Pay));
            }
            if (secondPart > 0)
            {
                payments.Add(new TicketPayment(UIdGenerator.CreateNew(), 0, second.ToString(), PaymentCode(second), secondPart, (int)TicketPayment.OperateTypes.Pay));
            }
            Payments = payments;
            _payments = payments;
            ChangeMoney = payment1 + payment2 - deposit;
            return true;
        }

        /// <summary>The code of a pay method: the shown method's code, else its number (cash 1).</summary>
        private int PaymentCode(PayMethod method)
        {
            if (method == PayMethod.Cash)
            {
                return 1;
            }
            var ps = _paymentSorts?.FirstOrDefault(t => string.Equals(t.Text, method.ToString(), StringComparison.OrdinalIgnoreCase));
            int code;
            if (ps != null)
            {
                if (ps.PayMethodCode != 0)
                {
                    return ps.PayMethodCode;
                }
                if (int.TryParse(ps.Id, out code))
                {
                    return code;
                }
            }
            return (int)method;
        }

        /// <summary>Writes the deposit, its payments, the total and what is still to pay on the order.</summary>
        private void WriteDepositToOrder(decimal deposit)
        {
            if (Appointment != null)
            {
                Appointment.prepayAount = deposit;
            }
            if (AppointmentDetailViewModel != null)
            {
                AppointmentDetailViewModel.Deposit = deposit;
                AppointmentDetailViewModel.AppointDiscount = _discountRate;
                AppointmentDetailViewModel.AppointAmount = _totalAmount;
                AppointmentDetailViewModel.WaitAmount = Math.Max(decimal.Zero, _totalAmount - deposit);
                AppointmentDetailViewModel.PayMethodList = Payments.Select(p => new AppointmentPayment
                {
                    appointmentUid = AppointmentDetailViewModel.AppointmentUid,
                    payMethodCode = p.PayMethodCode ?? 0,
                    payMethodName = p.PayMethod,
                    amount = p.Amount,
                    localOrderNo = AppointmentDetailViewModel.LocalOrderNo,
                }).ToList();
            }
        }

        private void pbtnSure_Click(object sender, EventArgs e)
        {
            if (isCashiering)
            {
                return;
            }
            isCashiering = true;
            try
            {
                string msg;
                if (!TakeDeposit(ParseAmount(txtPayment1.Text), ParseAmount(txtPayment2.Text), out msg))
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        AppMessageBox.Show(msg);
                    }
                    return;
                }
                WriteDepositToOrder(DepositAmount);
                pbtnSure.Visible = false;
                pbtnComplete.Visible = true;
                DialogResult = DialogResult.OK;
            }
            finally
            {
                isCashiering = false;
            }
        }

        private void imgbtnReturn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void frmCashierDeposit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                imgbtnReturn_Click(sender, e);
                e.Handled = true;
            }
            else if (e.Control && e.KeyCode == Keys.D && pbtnShowCoupon.Visible)
            {
                pbtnShowCoupon_Click(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter && !txtCouponCode.Focused)
            {
                pbtnSure_Click(sender, e);
                e.Handled = true;
            }
        }

        #endregion

        #region keypad and amounts

        /// <summary>A keypad key (digit, 00, point) typed into the box in use.</summary>
        private void pbtnCharge_Click(object sender, EventArgs e)
        {
            var key = (sender as Control)?.Text;
            var box = ActiveBox;
            if (box.ReadOnly)
            {
                return;
            }
            if (box.SelectionLength > 0 && box.SelectionLength == box.Text.Length)
            {
                box.Text = string.Empty;
            }
            if (key == "." && box.Text.Contains("."))
            {
                return;
            }
            box.Text += key;
            box.SelectionStart = box.Text.Length;
        }

        /// <summary>A note key (50, 100 ...) puts its amount in the box in use.</summary>
        private void pbtnIntactCharge_Click(object sender, EventArgs e)
        {
            if (!ActiveBox.ReadOnly)
            {
                ActiveBox.Text = (sender as Control)?.Text;
            }
        }

        private void pbtnBackspace_Click(object sender, EventArgs e)
        {
            var box = ActiveBox;
            if (!box.ReadOnly && box.Text.Length > 0)
            {
                box.Text = box.Text.Substring(0, box.Text.Length - 1);
            }
        }

        /// <summary>Only digits and one decimal point; Enter takes the deposit.</summary>
        private void AmountKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                pbtnSure_Click(sender, e);
                e.Handled = true;
                return;
            }
            var box = sender as TextBox;
            e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back || (e.KeyChar == '.' && box != null && !box.Text.Contains(".")));
        }

        private void txtPayment1_KeyPress(object sender, KeyPressEventArgs e)
        {
            AmountKeyPress(sender, e);
        }

        private void txtPayment2_KeyPress(object sender, KeyPressEventArgs e)
        {
            AmountKeyPress(sender, e);
        }

        private void txtPayment1_TextChanged(object sender, EventArgs e)
        {
            ShowChange();
        }

        private void txtPayment2_TextChanged(object sender, EventArgs e)
        {
            ShowChange();
        }

        private void cPayment1_Click(object sender, EventArgs e)
        {
            activeBox = txtPayment1;
            txtPayment1.Focus();
            txtPayment1.SelectAll();
        }

        private void cPayment2_Click(object sender, EventArgs e)
        {
            activeBox = txtPayment2;
            txtPayment2.Focus();
            txtPayment2.SelectAll();
        }

        private void cDepositAmount_Click(object sender, EventArgs e)
        {
            if (txtDepositAmount.ReadOnly)
            {
                return;
            }
            activeBox = txtDepositAmount;
            txtDepositAmount.Focus();
            txtDepositAmount.SelectAll();
        }

        /// <summary>A deposit keyed in is what the first payment takes.</summary>
        private void txtDepositAmount_TextChanged(object sender, EventArgs e)
        {
            var deposit = ParseAmount(txtDepositAmount.Text);
            txtPayment1.Text = Math.Max(decimal.Zero, deposit - ParseAmount(txtPayment2.Text)).ToString("0.00");
            ShowChange();
        }

        private void txtDepositAmount_ReadOnlyChanged(object sender, EventArgs e)
        {
            cDepositAmount.Enabled = !txtDepositAmount.ReadOnly;
            if (txtDepositAmount.ReadOnly && activeBox == txtDepositAmount)
            {
                activeBox = txtPayment1;
            }
        }

        /// <summary>A total the cashier keyed in (with the base-data right) replaces the order's total.</summary>
        private void txtTotalAmount_TextChanged(object sender, EventArgs e)
        {
            if (!txtTotalAmount.Focused)
            {
                return;
            }
            _totalAmount = ParseAmount(txtTotalAmount.Text);
            ShowChange();
        }

        private void txtCustomerPwd_Leave(object sender, EventArgs e)
        {
            CustomerPassword = txtCustomerPwd.Text;
        }

        #endregion

        #region discount and coupons

        private void pbtnShowCoupon_Click(object sender, EventArgs e)
        {
            pnlDiscountContainer.Visible = !pnlDiscountContainer.Visible;
            if (pnlDiscountContainer.Visible)
            {
                pnlDiscountContainer.BringToFront();
            }
        }

        private void pbtnDiscount_Click(object sender, EventArgs e)
        {
            pnlDiscount.Visible = true;
            pnlCoupon.Visible = false;
            txtDiscount.Focus();
        }

        private void pbtnCoupon_Click(object sender, EventArgs e)
        {
            pnlCoupon.Visible = true;
            pnlDiscount.Visible = false;
            txtCouponCode.Focus();
        }

        /// <summary>
        /// Whether the cashier may give that rate (percent): not below the cashier's lowest discount, and
        /// the total it leaves not below the cashier's lowest discounted price.
        /// </summary>
        private bool CheckDiscount(decimal rate)
        {
            if (lowestDiscount.HasValue && rate < lowestDiscount.Value)
            {
                AppMessageBox.Show(string.Format("折扣不能低于{0}%！".Localize(), lowestDiscount.Value));
                return false;
            }
            if (lowestDiscountPrice.HasValue && _initTotalAmount * rate / 100 < lowestDiscountPrice.Value)
            {
                AppMessageBox.Show(string.Format("折后金额不能低于{0}！".Localize(), lowestDiscountPrice.Value.ToString("0.00")));
                return false;
            }
            return true;
        }

        /// <summary>
        /// A discount key: its Tag is the rate in percent of the order's total (0 frees the order, "00"
        /// wipes the small change).
        /// </summary>
        private void pbtnZ_Click(object sender, EventArgs e)
        {
            var tag = (sender as Control)?.Tag as string;
            if (tag == "00")
            {
                _totalAmount = Math.Floor(_totalAmount);
                txtTotalAmount.Text = _totalAmount.ToString("0.00");
                ShowChange();
                return;
            }
            decimal rate;
            if (!decimal.TryParse(tag, out rate) || !CheckDiscount(rate))
            {
                return;
            }
            _discountRate = rate;
            txtDiscount.Text = rate.ToString("0.##");
            ApplyDiscount();
        }

        /// <summary>A rate typed in the discount box takes effect as the discount keys do.</summary>
        private void txtDiscount_TextChanged(object sender, EventArgs e)
        {
            decimal rate;
            if (!txtDiscount.Focused || !decimal.TryParse(txtDiscount.Text, out rate) || rate < 0 || rate > 100)
            {
                return;
            }
            _discountRate = rate;
            ApplyDiscount();
        }

        private void txtDiscount_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                decimal rate;
                if (decimal.TryParse(txtDiscount.Text, out rate) && !CheckDiscount(rate))
                {
                    _discountRate = null;
                    txtDiscount.Text = string.Empty;
                    ApplyDiscount();
                }
                return;
            }
            e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back || (e.KeyChar == '.' && !txtDiscount.Text.Contains(".")));
        }

        private void txtCouponCode_Click(object sender, EventArgs e)
        {
            txtCouponCode.SelectAll();
        }

        private void txtCouponCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                pbtnCouponOK_Click(sender, e);
            }
        }

        private void pbtnCouponOK_Click(object sender, EventArgs e)
        {
            var code = txtCouponCode.Text?.Trim();
            if (!string.IsNullOrEmpty(code))
            {
                searchCoupon(code);
            }
        }

        /// <summary>
        /// Checks a coupon code with the store and puts the coupon on the order's ticket (once), as the
        /// checkout does; the coupon list is shown anew.
        /// </summary>
        private void searchCoupon(string code)
        {
            string msg;
            var coupon = PromotionCouponManager.ValidateCoupon(SecurityContext.Account, code, out msg);
            if (coupon == null || coupon.Uid <= 0)
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "优惠券无效！".Localize() : msg);
                return;
            }
            coupon.Code = code;
            var ticket = AppointmentDetailViewModel?.AppointmentProductModel.CurrentTicket;
            if (ticket == null)
            {
                return;
            }
            if (!ticket.Coupons.Any(c => c.Uid == coupon.Uid && c.Code == coupon.Code))
            {
                ticket.Coupons.Add(coupon);
            }
            txtCouponCode.Text = string.Empty;
            if (rCoupon.Controls.Count == 0)
            {
                rCoupon.SyncPreBind(CreateCoupon, () => rCoupon.Bind(ticket.Coupons, FillCoupon));
            }
            else
            {
                rCoupon.Bind(ticket.Coupons, FillCoupon);
            }
        }

        /// <summary>One row of the coupon list.</summary>
        private Control CreateCoupon()
        {
            return new RepeaterItem
            {
                Size = new Size(Math.Max(100, rCoupon.Width - 10), 36),
                Dock = DockStyle.Top,
                Font = new Font("宋体".Localize(), 11f, FontStyle.Bold),
            };
        }

        private void FillCoupon(Control item, PromotionCoupon coupon)
        {
            item.Text = string.Format("{0}  {1}", coupon.Name, coupon.Code);
            item.Tag = coupon;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                frmPIS?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
