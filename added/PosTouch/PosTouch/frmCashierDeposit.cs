/*
 * Takes a deposit through two payment boxes: the first is paid by a pay method cycled from the
 * store's list, the second in cash. The pay-method list is read once in the constructor. Load, the
 * pay-type button and TakeDeposit share the chosen method through the button's Tag. Keypad keys
 * and typed keys feed whichever box is active, and every text change recomputes the change label.
 * OK runs TakeDeposit, which on success fills Payments and ChangeMoney before DialogResult is set,
 * so callers should read those only after OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// Taking a deposit (收定金), code half of frmCashierDeposit.Designer.cs: the deposit to take
    /// (TotalAmount), paid as frmCashier's cash path pays a sale: the first payment by the pay method
    /// chosen (组合 switches it through the store's pay methods), the second in cash, the change shown, the
    /// keypad typing into the payment box in use. 确认 checks that the payments cover the deposit and
    /// answers OK with the payments (Payments) and the change (ChangeMoney); the caller records them.
    /// A coupon code keyed in is kept in CouponCode, a member's password in CustomerPassword.
    /// </summary>
    public partial class frmCashierDeposit : BaseForm
    {
        private System.Windows.Forms.ToolTip toolTip;
        private PosBar.PushButton pbtnShowCoupon;
        private System.Windows.Forms.Panel pnlBody;
        private PosBar.PanelX pMore;
        private PosBar.PanelX pnlDiscountContainer;
        private PosBar.PushButton pbtnCoupon;
        private PosBar.PanelX pnlCoupon;
        private PosBar.PushButton pbtnCouponOK;
        private PosBar.Repeater rCoupon;
        private PosBar.PanelX pnlCouponCode;
        private PosBar.WatermakTextBox txtCouponCode;
        private PosBar.PanelX pnlContent;
        private PosBar.PushButton pbtnPaymentType;
        private PosBar.PanelX pnlPaymentContainer;
        private PosBar.PanelX pnlPayment;
        private PosBar.Container cPayment1;
        private System.Windows.Forms.TextBox txtPayment1;
        private PosBar.Container cTotalAmount;
        private System.Windows.Forms.Label lblPassProductMoney;
        private System.Windows.Forms.TextBox txtTotalAmount;
        private PosBar.Container cKeepChange;
        private System.Windows.Forms.Label lblKeepChange;
        private PosBar.Container cPayment2;
        private System.Windows.Forms.TextBox txtPayment2;
        private PosBar.PanelX pnlKeyboard;
        private PosBar.PanelX pnlKeys;
        private PosBar.PushButton pbtnSure;
        private PosBar.PushButton pbtnComplete;
        private PosBar.PushButton pbtnOne;
        private PosBar.PushButton pbtnTwo;
        private PosBar.PushButton pbtnBackspace;
        private PosBar.PushButton pbtnFour;
        private PosBar.PushButton pbtnThreeHundred;
        private PosBar.PushButton pbtnFive;
        private PosBar.PushButton pbtnTwoHundred;
        private PosBar.PushButton pbtnSeven;
        private PosBar.PushButton pbtnHundred;
        private PosBar.PushButton pbtnThree;
        private PosBar.PushButton pbtnFifty;
        private PosBar.PushButton pbtnZero;
        private PosBar.PushButton pbtnDecimalPoint;
        private PosBar.PushButton pbtnEight;
        private PosBar.PushButton pbtnNine;
        private PosBar.PushButton pbtnZeroZero;
        private PosBar.PushButton pbtnSix;
        private PosBar.PanelX pnlCustomerPwd;
        private PosBar.Container cCustomerPwd;
        private System.Windows.Forms.TextBox txtCustomerPwd;
        private System.Windows.Forms.Label lblTitle;
        private PosBar.GoBackButton btnReturn;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The store's pay methods in list order; never null (an empty list when the service
        /// returns none), so cycling and lookup need no null check.
        /// </summary>
        private List<PaymentSort> _paymentSorts;
        /// <summary>
        /// The box that keypad keys write into; null until a payment container is clicked, and in
        /// that case ActivePaymentBox falls back to the first box.
        /// </summary>
        private TextBox activePaymentBox;

        public frmCashierDeposit()
        {
            InitializeComponent();
            // Read once per form: the pay-method button cycles through this same list, so methods
            // added later appear only in a new form.
            _paymentSorts = PaymentSortService.GetAllPaymentSort() ?? new List<PaymentSort>();
        }

        /// <summary>The deposit to take.</summary>
        public decimal TotalAmount { get; set; }

        /// <summary>The member the deposit is taken from (null for a guest).</summary>
        public Customer CurrentCustomer { get; set; }

        /// <summary>The payments taken (after OK): the first pay method's part, then the cash part.</summary>
        public List<TicketPayment> Payments { get; private set; } = new List<TicketPayment>();

        /// <summary>The change given back (after OK).</summary>
        public decimal ChangeMoney { get; private set; }

        public string CouponCode { get; private set; }

        public string CustomerPassword { get; private set; }

        private TextBox ActivePaymentBox => activePaymentBox ?? txtPayment1;

        /// <summary>
        /// Reads a box's amount: blank, unparsable, zero or negative text all count as zero. For
        /// example "12.5" gives 12.5, while "-3" or "" give 0, so the change and the checks never
        /// see a negative payment.
        /// </summary>
        private static decimal ParseAmount(string text)
        {
            decimal value;
            return decimal.TryParse(text?.Trim(), out value) && value > 0 ? value : decimal.Zero;
        }

        /// <summary>
        /// The pay method picked for the first payment, kept in the button's Tag; null when the
        /// store has no pay methods.
        /// </summary>
        private PaymentSort SelectedPaymentSort => pbtnPaymentType.Tag as PaymentSort;

        private void frmCashierDeposit_Load(object sender, EventArgs e)
        {
            pbtnComplete.Visible = false;
            pbtnSure.Visible = true;
            pnlCoupon.Visible = false;
            pMore.Visible = false;
            // The first pay method in the list is preselected. With an empty list the button keeps
            // its text and SelectedPaymentSort stays null, which TakeDeposit books as cash.
            var payment = _paymentSorts.FirstOrDefault();
            if (payment != null)
            {
                pbtnPaymentType.Tag = payment;
                pbtnPaymentType.Text = payment.ShowText;
            }
            // The member password box shows only when the chosen method draws on the member's
            // balance and a member with a UId is present.
            pnlCustomerPwd.Visible = IsCustomerBalance(payment);
            txtTotalAmount.Text = TotalAmount.ToString("0.00");
            // The first box starts with the whole deposit and the cash box with zero, so pressing
            // OK at once takes the full deposit by the first method with no change.
            txtPayment1.Text = TotalAmount.ToString("0.00");
            txtPayment2.Text = "0";
            ShowChange();
        }

        private bool IsCustomerBalance(PaymentSort payment)
        {
            // Balance payment needs a member with UId above zero and a pay method whose Text
            // equals the CustomerBalance enum name; a guest never gets it.
            return payment != null && CurrentCustomer != null && CurrentCustomer.UId > 0 && payment.Text == PayMethod.CustomerBalance.ToString();
        }

        private void frmCashierDeposit_Activated(object sender, EventArgs e)
        {
            // Selecting the box's text on each activation lets the first keypad key replace the
            // amount rather than append to it (see pbtnCharge_Click).
            ActivePaymentBox.Focus();
            ActivePaymentBox.SelectAll();
        }

        private void frmCashierDeposit_Deactivate(object sender, EventArgs e)
        {
            toolTip.Hide(this);
        }

        private void frmCashierDeposit_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape cancels as the return button does. Enter is left to the coupon box while that
            // box has the focus, so keying a coupon code does not take the deposit.
            if (e.KeyCode == Keys.Escape)
            {
                imgbtnReturn_Click(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter && !txtCouponCode.Focused)
            {
                pbtnSure_Click(sender, e);
                e.Handled = true;
            }
        }

        private void ShowChange()
        {
            // Change is what both boxes together exceed the deposit by, shown as zero when short:
            // a deposit of 80 with 50 and 50 keyed shows 20.00, and with 50 and 20 shows 0.00.
            var change = ParseAmount(txtPayment1.Text) + ParseAmount(txtPayment2.Text) - TotalAmount;
            lblKeepChange.Text = (change > 0 ? change : decimal.Zero).ToString("0.00");
        }

        /// <summary>
        /// Takes the deposit with the amounts keyed in: false with the reason when they do not cover it; else
        /// Payments holds the first pay method's part (the deposit less the cash part) and the cash part, and
        /// ChangeMoney what is over.
        /// </summary>
        internal bool TakeDeposit(decimal payment1, decimal payment2, out string msg)
        {
            msg = null;
            // A zero or negative deposit is refused before anything else, and Payments is left as
            // it was.
            if (TotalAmount <= 0)
            {
                msg = "定金金额必须大于0！".Localize();
                return false;
            }
            // Shortfall message: a deposit of 100 with 30 and 50 keyed reports 20.00 still to
            // take.
            if (payment1 + payment2 < TotalAmount)
            {
                msg = string.Format("收款金额不足，还需收款{0}元！".Localize(), (TotalAmount - payment1 - payment2).ToString("0.00"));
                return false;
            }
            var sort = SelectedPaymentSort;
            // With no method selected, the first part is booked as cash with code 1, the same code
            // the cash part uses.
            var method = sort == null ? PayMethod.Cash.ToString() : sort.Text;
            // The payment code is the method's PayMethodCode, or its Id as an int only when that
            // code is zero; Convert.ToInt32 throws if the Id does not fit an int.
            int code = sort == null ? 1 : (sort.PayMethodCode != 0 ? sort.PayMethodCode : Convert.ToInt32(sort.Id));
            // Only the first box is checked against the member's Money, and only for a balance
            // method.
            if (IsCustomerBalance(sort) && payment1 > CurrentCustomer.Money)
            {
                msg = "会员余额不足！".Localize();
                return false;
            }
            var payments = new List<TicketPayment>();
            // Cash is capped at the deposit and the first method takes the rest, so the booked
            // parts always sum to TotalAmount and any overpayment shows only as change. Deposit
            // 100, first 60, cash 50: parts of 50 by the method and 50 in cash, change 10. First
            // 30, cash 120: one cash part of 100, change 50.
            var second = Math.Min(payment2, TotalAmount);
            if (second < TotalAmount)
            {
                payments.Add(new TicketPayment(UIdGenerator.CreateNew(), 0, method, code, TotalAmount - second, (int)TicketPayment.OperateTypes.Pay));
            }
            // Because TotalAmount is above zero here, at least one of the two entries is always
            // added, so Payments is never empty after OK.
            if (second > decimal.Zero)
            {
                payments.Add(new TicketPayment(UIdGenerator.CreateNew(), 0, PayMethod.Cash.ToString(), 1, second, (int)TicketPayment.OperateTypes.Pay));
            }
            Payments = payments;
            // Change counts both boxes in full, including any first-box amount above its booked
            // part.
            ChangeMoney = payment1 + payment2 - TotalAmount;
            return true;
        }

        private void pbtnSure_Click(object sender, EventArgs e)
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
            // The buttons are swapped before DialogResult is set, so the complete button is the
            // one showing as the form closes.
            pbtnSure.Visible = false;
            pbtnComplete.Visible = true;
            DialogResult = DialogResult.OK;
        }

        private void imgbtnReturn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>A keypad key (digit, 00, point) typed into the payment box in use.</summary>
        private void pbtnCharge_Click(object sender, EventArgs e)
        {
            var key = (sender as Control)?.Text;
            var box = ActivePaymentBox;
            // When the whole text is selected, as after activation or when the box is empty, the
            // key starts a new amount: with "12.50" selected, pressing 7 gives "7".
            if (box.SelectionLength == box.Text.Length)
            {
                box.Text = string.Empty;
            }
            // A second decimal point is dropped so the text stays parseable.
            if (key == "." && box.Text.Contains("."))
            {
                return;
            }
            box.Text += key;
            // The caret moves to the end so the following keys append.
            box.SelectionStart = box.Text.Length;
        }

        /// <summary>A note key (50, 100 ...) puts its amount in the payment box in use.</summary>
        private void pbtnIntactCharge_Click(object sender, EventArgs e)
        {
            // A note key replaces the amount instead of adding to it: pressing 100 twice leaves
            // 100.
            ActivePaymentBox.Text = (sender as Control)?.Text;
        }

        private void pbtnBackspace_Click(object sender, EventArgs e)
        {
            var box = ActivePaymentBox;
            // Removes the last character whatever the caret or selection; an empty box is left as
            // is.
            if (box.Text.Length > 0)
            {
                box.Text = box.Text.Substring(0, box.Text.Length - 1);
            }
        }

        private void txtPayment1_TextChanged(object sender, EventArgs e)
        {
            ShowChange();
        }

        private void txtPayment2_TextChanged(object sender, EventArgs e)
        {
            ShowChange();
        }

        /// <summary>Only digits and one decimal point; Enter takes the deposit.</summary>
        private void txtPayment1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                pbtnSure_Click(sender, e);
                e.Handled = true;
                return;
            }
            var box = sender as TextBox;
            // Typed input keeps digits, backspace and a single point; any other character is
            // swallowed. ParseAmount turns text it cannot read into zero.
            e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back || (e.KeyChar == '.' && box != null && !box.Text.Contains(".")));
        }

        private void txtPayment2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The cash box follows the same rules, Enter included.
            txtPayment1_KeyPress(sender, e);
        }

        private void cPayment1_Click(object sender, EventArgs e)
        {
            // Clicking a container makes its box the keypad's target until the other container is
            // clicked.
            activePaymentBox = txtPayment1;
            txtPayment1.Focus();
        }

        private void cPayment2_Click(object sender, EventArgs e)
        {
            activePaymentBox = txtPayment2;
            txtPayment2.Focus();
        }

        /// <summary>Switches the first payment to the next pay method of the store.</summary>
        private void pbtnPaymentType_Click(object sender, EventArgs e)
        {
            if (_paymentSorts.Count == 0)
            {
                return;
            }
            // IndexOf returns -1 when nothing is selected, so the cycle starts at the first
            // method. Past the last it wraps: with three methods, index 2 goes to 0.
            var index = _paymentSorts.IndexOf(SelectedPaymentSort);
            var next = _paymentSorts[(index + 1) % _paymentSorts.Count];
            pbtnPaymentType.Tag = next;
            pbtnPaymentType.Text = next.ShowText;
            // The password box follows the method, as in Load.
            pnlCustomerPwd.Visible = IsCustomerBalance(next);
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
                // BringToFront raises the panel above its sibling controls in z-order.
                pMore.BringToFront();
            }
        }

        private void pbtnShowCoupon_Click(object sender, EventArgs e)
        {
            pnlCoupon.Visible = !pnlCoupon.Visible;
            if (pnlCoupon.Visible)
            {
                txtCouponCode.Focus();
            }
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

        /// <summary>Keeps the coupon code keyed in and closes the coupon panel.</summary>
        private void pbtnCouponOK_Click(object sender, EventArgs e)
        {
            var code = txtCouponCode.Text?.Trim();
            // Blank or spaces-only input sets CouponCode to null rather than keeping an empty
            // code.
            CouponCode = string.IsNullOrEmpty(code) ? null : code;
            pnlCoupon.Visible = false;
        }

        private void txtCustomerPwd_Leave(object sender, EventArgs e)
        {
            // The password is taken only when the box loses focus; TakeDeposit does not read the
            // box.
            CustomerPassword = txtCustomerPwd.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
