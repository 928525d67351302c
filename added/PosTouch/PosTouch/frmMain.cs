using System;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// PosTouch's main screen (its layout is frmMain.Designer.cs): the shopping cart with its take-order,
    /// hang-order and clear buttons, the member, guider and total panels, and the content and right panels.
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

        private Customer customer;

        public frmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the selected member's name, balance and points on the member panel, or the "add member"
        /// prompt when there is none. showBirthday also shows the birthday mark.
        /// </summary>
        public void refreshCustomer(bool showCustomer, bool showBirthday)
        {
            if (!showCustomer || customer == null)
            {
                customer = null;
                lblCustomerName.Text = "点击添加会员";
                lblCustomerBasic.Text = "余额：0 积分：0";
                pbBirthday.Visible = false;
                return;
            }
            lblCustomerName.Text = customer.Name;
            lblCustomerBasic.Text = "余额：" + customer.Money.ToString("0.##") + " 积分：" + customer.Point.ToString("0.##");
            pbBirthday.Visible = showBirthday;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            pnlCashier.Text = "收 款";
            btnOpenRight.Visible = pRight.Controls.Count > 0 && !pRight.Visible;
            refreshCustomer(false, false);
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

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && pRight.Visible)
            {
                btnRight_Click(sender, e);
                e.Handled = true;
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

        private void pbtnTakeOrder_Click(object sender, EventArgs e)
        {
            new RequestHangOrderEvent().RaiseEvent(new RequestHangOrderArgs { HangOrderOperateType = (int)HangOrderOperateTypeEnum.TakeOrder });
        }

        private void pbtnHangOrder_Click(object sender, EventArgs e)
        {
            new RequestHangOrderEvent().RaiseEvent(new RequestHangOrderArgs { HangOrderOperateType = (int)HangOrderOperateTypeEnum.HangOrder });
        }

        private void pnlStartUsingTable_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var args = new RequestRestaurantTableArgs();
            new RequestRestaurantTableEvent().RaiseEvent(args);
            if (args.HasSelected && args.SelectedTable != null)
            {
                lnkStartUsingTable.Text = "   " + args.SelectedTable.Name;
            }
        }

        private void pbtnClearTicket_Click(object sender, EventArgs e)
        {
            lblTicketItemQty.Text = "0";
            lblTotalAmount.Text = "¥ 0.00";
            refreshCustomer(false, false);
        }

        private void pbMember_Click(object sender, EventArgs e)
        {
            var args = new CustomerModuleArgs(customer, CustomerEntrance.Default);
            CustomerModuleEvent.Current.RaiseEvent(args);
            if (args.IsSuccess && args.CurrentCustomer != null)
            {
                customer = args.CurrentCustomer;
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
            }
        }

        private void pnlCashier_Click(object sender, EventArgs e)
        {
            PaymentModuleEvent.Current.RaiseEvent(new PaymentModuleArgs(PaymentModuleEventAction.Default));
        }
    }
}
