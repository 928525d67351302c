/*
 * Handles the checkout form's events using fields shared with the rest of the form class.
 * activePaymentBox picks which of the two payment boxes the keypad, note and backspace keys edit;
 * the boxes' TextChanged handlers call ShowChange, and Sure passes both parsed amounts to
 * doCheckout. _currTotalAmount, the amount due, is either derived from _initTotalAmount by a
 * discount rate or typed over directly. When there is a _currTicket, it takes the discount,
 * remark, delivery id and pickup number as they change, while the guider and point use go to
 * GlobalProperty instead. Esc cancels, Enter pays or completes, and Ctrl+D toggles the discount
 * panel.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// The checkout screen's controls (frmCashier.cs lays them out): the keypad keys amounts into the
    /// payment box in use, the discount keys take a rate off the order, the panels for discount, coupon
    /// and remark open and close, and Sure pays.
    /// </summary>
    public partial class frmCashier
    {
        /// <summary>
        /// Until a payment box is clicked, the keypad writes into the first one.
        /// </summary>
        private TextBox ActivePaymentBox
        {
            get { return activePaymentBox ?? txtPayment1; }
        }

        private void frmCashier_Load(object sender, EventArgs e)
        {
            lblTitle.Text = "收款".Localize();
            pbtnCompleteVisible = false;
            pbtnSureVisible = true;
            // The first pay method becomes the default. Its object is kept in Tag so
            // pbtnPaymentType_Click can find its place in the list.
            var payment = _paymentSorts?.FirstOrDefault();
            if (payment != null)
            {
                pbtnPaymentType.Tag = payment;
                pbtnPaymentType.Text = payment.ShowText;
            }
            // The balance shows only for a customer with a positive UId. The format 0.## drops
            // trailing zeros, so 12.50 shows as 12.5 and 12.00 as 12.
            if (CurrentCustomer != null && CurrentCustomer.UId > 0)
            {
                lblBalance.Text = string.Format("余额：{0:0.##}".Localize(), CurrentCustomer.Money);
            }
            ShowAmounts(_currTotalAmount);
        }

        private void frmCashier_Activated(object sender, EventArgs e)
        {
            // Focusing the box and selecting all its text means the first key pressed replaces the
            // amount instead of appending to it.
            ActivePaymentBox.Focus();
            ActivePaymentBox.SelectAll();
        }

        private void frmCashier_Deactivate(object sender, EventArgs e)
        {
            toolTip.Hide(this);
        }

        private void frmCashier_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                imgbtnReturn_Click(sender, e);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                // Enter pays while the Sure button is shown; once Complete is shown instead, Enter
                // closes the form with OK.
                if (pbtnSureVisible)
                {
                    pbtnSure_Click(sender, e);
                }
                else
                {
                    pbtnComplete_Click(sender, e);
                }
                e.Handled = true;
            }
            else if (e.Control && e.KeyCode == Keys.D)
            {
                pbtnShowDiscount_Click(sender, e);
                e.Handled = true;
            }
        }

        private void imgbtnReturn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>Pays the sale with the amounts keyed in.</summary>
        private void pbtnSure_Click(object sender, EventArgs e)
        {
            string msg;
            // Both boxes are parsed and passed to doCheckout; a failure with an empty message
            // stays silent.
            if (!doCheckout(ParseAmount(txtPayment1.Text), ParseAmount(txtPayment2.Text), out msg) && !string.IsNullOrEmpty(msg))
            {
                AppMessageBox.Show(msg);
            }
        }

        private void pbtnComplete_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>A keypad key (digit, 00, point) typed into the payment box in use.</summary>
        private void pbtnCharge_Click(object sender, EventArgs e)
        {
            var key = (sender as Control)?.Text;
            var box = ActivePaymentBox;
            // A fully selected box is cleared first, so a key replaces a selected amount: "12" all
            // selected, then key 5, gives "5".
            if (box.SelectionLength == box.Text.Length)
            {
                box.Text = string.Empty;
            }
            // A second decimal point is dropped, while a "00" key appends two zeros.
            if (key == "." && box.Text.Contains("."))
            {
                return;
            }
            box.Text += key;
            // The caret goes to the end so the next key appends.
            box.SelectionStart = box.Text.Length;
        }

        /// <summary>A note key (50, 100 ...) puts its amount in the payment box in use.</summary>
        private void pbtnIntactCharge_Click(object sender, EventArgs e)
        {
            ActivePaymentBox.Text = (sender as Control)?.Text;
        }

        private void pbtnBackspace_Click(object sender, EventArgs e)
        {
            var box = ActivePaymentBox;
            if (box.Text.Length > 0)
            {
                // Removes the last character only, wherever the caret is.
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

        /// <summary>Only digits and one decimal point; Enter pays.</summary>
        private void txtPayment1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter pays from either box. The point check uses the sender, so the one-point rule
            // applies to the box being typed into.
            if (e.KeyChar == (char)Keys.Enter)
            {
                pbtnSure_Click(sender, e);
                e.Handled = true;
                return;
            }
            var box = sender as TextBox;
            // Setting Handled to true drops the character, so only digits, backspace and a first
            // point get through.
            e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back || (e.KeyChar == '.' && box != null && !box.Text.Contains(".")));
        }

        private void txtPayment1_Click(object sender, EventArgs e)
        {
            activePaymentBox = txtPayment1;
        }

        private void txtPayment2_Click(object sender, EventArgs e)
        {
            activePaymentBox = txtPayment2;
        }

        private void cPayment1_Click(object sender, EventArgs e)
        {
            activePaymentBox = txtPayment1;
            txtPayment1.Focus();
        }

        private void cPayment2_Click(object sender, EventArgs e)
        {
            activePaymentBox = txtPayment2;
            txtPayment2.Focus();
        }

        private void txtPayment_MouseClick(object sender, MouseEventArgs e)
        {
            // A sender that is not a TextBox falls back to the first box.
            activePaymentBox = sender as TextBox ?? txtPayment1;
            activePaymentBox.SelectAll();
        }

        /// <summary>
        /// A discount key: its Tag is the rate in percent of the order's total (0 frees the order, "00"
        /// wipes the small change).
        /// </summary>
        private void pbtnZ_Click(object sender, EventArgs e)
        {
            var tag = (sender as Control)?.Tag as string;
            // "00" floors the current total, after any rate, and leaves the discount as it was:
            // 104.93 becomes 104.
            if (tag == "00")
            {
                _currTotalAmount = Math.Floor(_currTotalAmount);
            }
            else
            {
                decimal rate;
                if (!decimal.TryParse(tag, out rate))
                {
                    return;
                }
                _currDiscount = rate;
                // The rate is always applied to _initTotalAmount, so keys do not compound. For
                // example, 85 on 123.45 gives 104.9325, which rounds half away from zero to
                // 104.93; pressing 90 afterwards gives 111.11, not 90% of 104.93.
                _currTotalAmount = Math.Round(_initTotalAmount * rate / 100, 2, MidpointRounding.AwayFromZero);
            }
            if (_currTicket != null)
            {
                // The ticket gets _currDiscount, which after "00" is still the rate set before it.
                _currTicket.Discount = _currDiscount;
            }
            ShowAmounts(_currTotalAmount);
        }

        /// <summary>A rate typed in the discount box takes effect as the discount keys do.</summary>
        private void txtDiscount_TextChanged(object sender, EventArgs e)
        {
            decimal rate;
            // Text that does not parse, or lies outside 0 to 100, leaves the amounts as they are.
            // A valid rate works as the keys do: "85" on 200.00 gives 170.00.
            if (decimal.TryParse(txtDiscount.Text, out rate) && rate >= 0 && rate <= 100)
            {
                _currDiscount = rate;
                _currTotalAmount = Math.Round(_initTotalAmount * rate / 100, 2, MidpointRounding.AwayFromZero);
                ShowAmounts(_currTotalAmount);
            }
        }

        private void txtDiscount_Click(object sender, EventArgs e)
        {
            txtDiscount.SelectAll();
        }

        private void pbtnShowDiscount_Click(object sender, EventArgs e)
        {
            // Ctrl+D also lands here.
            pnlDiscountContainer.Visible = !pnlDiscountContainer.Visible;
        }

        private void pbtnDiscount_Click(object sender, EventArgs e)
        {
            pnlDiscount.Visible = true;
            pnlCoupon.Visible = false;
        }

        private void pbtnCoupon_Click(object sender, EventArgs e)
        {
            pnlCoupon.Visible = true;
            pnlDiscount.Visible = false;
            txtCouponCode.Focus();
        }

        private void txtCouponCode_Click(object sender, EventArgs e)
        {
            txtCouponCode.SelectAll();
        }

        /// <summary>Enter checks the coupon code typed and puts the coupon on the sale.</summary>
        private void sureEditCoupon_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)Keys.Enter)
            {
                return;
            }
            // Handled is set before the check, so Enter never reaches the box.
            e.Handled = true;
            var check = new rp { couponCode = txtCouponCode.Text.Trim() };
            // The trimmed text goes to rp as couponCode. When gik returns true, the box is cleared
            // and InitTicket rebuilds the ticket for the current customer; otherwise msg is shown
            // if it has any text.
            if (check.gik())
            {
                txtCouponCode.Text = string.Empty;
                InitTicket(CurrentCustomer);
            }
            else if (!string.IsNullOrEmpty(check.msg))
            {
                AppMessageBox.Show(check.msg);
            }
        }

        private void pbtnRemark_Click(object sender, EventArgs e)
        {
            pnlRemarkContainer.Visible = !pnlRemarkContainer.Visible;
            // The remark is reloaded from the ticket on each toggle, so text not confirmed with
            // pbtnConfRemark is lost.
            wtxtTicketRemark.Text = _currTicket?.Remark;
        }

        private void pbtnConfRemark_Click(object sender, EventArgs e)
        {
            if (_currTicket != null)
            {
                // The remark is saved only when there is a ticket, but the panel closes either
                // way.
                _currTicket.Remark = wtxtTicketRemark.Text;
            }
            pnlRemarkContainer.Visible = false;
        }

        /// <summary>The days until the next visit reminder: digits only.</summary>
        private void wtxtNextReminderDay_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back);
        }

        /// <summary>The collapse key closes the open panels.</summary>
        private void pushButton1_Click(object sender, EventArgs e)
        {
            pnlDiscountContainer.Visible = false;
            pnlRemarkContainer.Visible = false;
            _btnPaymenPanelClose.Visible = false;
        }

        /// <summary>Switches the first payment to the next pay method of the store.</summary>
        private void pbtnPaymentType_Click(object sender, EventArgs e)
        {
            if (_paymentSorts == null || _paymentSorts.Count == 0)
            {
                return;
            }
            // IndexOf gives -1 when Tag holds no listed method, so the first method comes next.
            // With three methods, index 2 wraps to 0.
            var index = _paymentSorts.IndexOf(pbtnPaymentType.Tag as PaymentSort);
            var next = _paymentSorts[(index + 1) % _paymentSorts.Count];
            pbtnPaymentType.Tag = next;
            pbtnPaymentType.Text = next.ShowText;
        }

        private void btnMore_Click(object sender, EventArgs e)
        {
            pMore.Visible = !pMore.Visible;
        }

        private void pMore_VisibleChanged(object sender, EventArgs e)
        {
            if (pMore.Visible)
            {
                // Brought to the front each time it shows, so it covers controls added after it.
                pMore.BringToFront();
            }
        }

        private void pbtnDine_Click(object sender, EventArgs e)
        {
            SetDeliver("堂食");
        }

        private void pbtnTakeout_Click(object sender, EventArgs e)
        {
            SetDeliver("外带");
        }

        private void pbtnDelivery_Click(object sender, EventArgs e)
        {
            SetDeliver("外卖");
        }

        /// <summary>How the customer takes the order (堂食, 外带, 外卖), kept on the ticket.</summary>
        private void SetDeliver(string value)
        {
            // deliverValue is kept even without a ticket. The ticket stores the id converted from
            // the text, not the text itself.
            deliverValue = value;
            if (_currTicket != null)
            {
                _currTicket.DeliveryId = TicketManagerBase.ConvertTextToDeliveryIdForNormalTicket(value);
            }
        }

        /// <summary>The guider the sale is booked to (the guider module's selection).</summary>
        private void cGuider_Click(object sender, EventArgs e)
        {
            // Single selection; nothing changes when the selection fails or returns no guider.
            var args = new SelectGuiderEventArgs { IsMultiSelectEnabled = false };
            SelectGuiderEvent.Current.RaiseEvent(args);
            if (args.IsSuccess && args.SelectedGuiders != null && args.SelectedGuiders.Any())
            {
                // The guider is stored globally, not on the ticket.
                GlobalProperty.CURRENTGUIDER = args.SelectedGuiders.First();
                txtGuider.Text = GlobalProperty.CURRENTGUIDER.Name;
            }
        }

        private void cLineUp_Click(object sender, EventArgs e)
        {
            txtLineUp.Focus();
        }

        private void cLineUp_DoubleClick(object sender, EventArgs e)
        {
            // Clearing the text raises the box's TextChanged event, so the pickup number is reset
            // through it.
            txtLineUp.Text = string.Empty;
        }

        private void txtLineUp_MouseClick(object sender, MouseEventArgs e)
        {
            txtLineUp.SelectAll();
        }

        /// <summary>The number the customer waits for (取餐号), kept on the ticket.</summary>
        private void txtLineUp_TextChanged(object sender, EventArgs e)
        {
            // The ticket's TabletNO follows every keystroke, and LineUp keeps the value when there
            // is no ticket.
            LineUp = txtLineUp.Text;
            if (_currTicket != null)
            {
                _currTicket.TabletNO = LineUp;
            }
        }

        private void pnlTotalAmount_Click(object sender, EventArgs e)
        {
            // Each click toggles between showing and editing the total.
            txtTotalAmount.ReadOnly = !txtTotalAmount.ReadOnly;
        }

        private void txtTotalAmount_ReadOnlyChanged(object sender, EventArgs e)
        {
            if (!txtTotalAmount.ReadOnly)
            {
                txtTotalAmount.Focus();
                txtTotalAmount.SelectAll();
            }
        }

        /// <summary>A total the cashier typed replaces the amount to pay.</summary>
        private void txtTotalAmount_TextChanged(object sender, EventArgs e)
        {
            // Only edits made while the box is editable count; text set while it is read-only is
            // ignored.
            if (txtTotalAmount.ReadOnly)
            {
                return;
            }
            decimal total;
            // Unparsable or negative totals are ignored. A valid one is copied into the first
            // payment box in 0.00 format (88.5 becomes "88.50"), which raises that box's
            // TextChanged.
            if (decimal.TryParse(txtTotalAmount.Text, out total) && total >= decimal.Zero)
            {
                _currTotalAmount = total;
                txtPayment1.Text = total.ToString("0.00");
            }
        }

        /// <summary>Whether the member's points pay part of the sale.</summary>
        private void rApplyCustomerPoint_Click(object sender, EventArgs e)
        {
            GlobalProperty.ApplyCustomerPoint = !GlobalProperty.ApplyCustomerPoint;
            // Off shows the unchecked image; on clears the image.
            riCheckbox.Image = GlobalProperty.ApplyCustomerPoint ? null : Properties.Resources.tunchecked;
        }

        private void riCheckbox_Click(object sender, EventArgs e)
        {
            // The check image does the same toggle as its row.
            rApplyCustomerPoint_Click(sender, e);
        }

        /// <summary>Whether the receipt prints the invoice QR code.</summary>
        private void pbtnInvoice_Click(object sender, EventArgs e)
        {
            // Toggles only the flag; nothing on screen changes here.
            isInvoicePrinter = !isInvoicePrinter;
        }

        private void lnklblTips_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AppMessageBox.Show(lnklblTips.Text);
        }
    }
}
