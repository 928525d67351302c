/*
 * Lists the completed tickets of a date range, filtered by the search box, and shows the lines,
 * totals and member of the ticket picked. Picking a ticket drives all the rest. The tickets pager
 * fires ShowTicket, which loads the lines, fills the labels and enables the reverse and refund
 * buttons. The date buttons, the search panel and the search box all go through SetRange or
 * LoadTickets, which share startDate and endDate. The reverse, refund, deposit and recharge
 * actions work on SelectedTicket; the member actions first resolve its member through
 * FindCustomer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.Member;

namespace PosTouch
{
    /// <summary>
    /// The sales tickets (销售单据): the completed tickets of a date range (today, 3 days, 7 days, a
    /// month or picked dates), searched by ticket number, plate, member number, phone or web order
    /// number, with the lines of the ticket picked; the picked ticket can be printed, reversed or
    /// refunded. Opened from the plate area (LorroDorViewModel) with OldTableStatus: then it shows the
    /// tickets of that table's plate number.
    /// </summary>
    public partial class frmSalesTicket : BaseForm
    {
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.PictureBox pbCanelSearch;
        private PosBar.PushButton pbtnSearch;
        private PosBar.PushButton pbtnOpenSearch;
        private PosBar.GoBackButton btnReturn;
        private PosBar.PushButton pbtnReversed;
        private PosBar.PushButton pbtnPrintOrder;
        private PosBar.PushButton pushButton16;
        private PosBar.PushButton pbtnRechargeDetails;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.DateTimePicker dtpEndDate;
        private System.Windows.Forms.DateTimePicker dtpStartDate;
        private PosBar.PushButton pbtnMonth;
        private PosBar.PushButton pbtnWeek;
        private PosBar.PushButton pbtnThreeDay;
        private PosBar.PushButton pbtnToday;
        private System.Windows.Forms.Label lblDateFromTo;
        private System.Windows.Forms.Label lblSearchData;
        private PosBar.Container cSearch;
        private PosBar.WatermakTextBox txtSearch;
        private PosBar.PanelX pnlContent;
        private PosBar.PushButton btnTakeDeposit;
        private PosBar.PushButton btnDeposit;
        private PosBar.PushButton btnRefundOrder;
        private System.Windows.Forms.Label lblSizeTitle;
        private System.Windows.Forms.Label lblColorTitle;
        private System.Windows.Forms.Label lblNetErr;
        private PosBar.PushButton pbtnRefundX;
        private PosBar.PanelX pnlDetail;
        private System.Windows.Forms.Label lblQty;
        private System.Windows.Forms.Label lblCustomer;
        private System.Windows.Forms.Label lblCustomerAddr;
        private System.Windows.Forms.Label lblTotalAmount;
        private System.Windows.Forms.Label lblGuider;
        private System.Windows.Forms.Label lblCustomerTel;
        private PosBar.PanelX pnlOrder;
        private PosBar.PanelX pnlOrderPager;
        private PosBar.PanelX pnlOrderPage;
        private PosBar.PushButton pbtnOrderNext;
        private PosBar.PushButton pbtnOrderPrev;
        private PosBar.Repeater rOrders;
        private PosBar.PanelX pnlOrderTitle;
        private System.Windows.Forms.Label lblTotalAmountTitle;
        private PosBar.PanelX pnlOrderItemPage;
        private System.Windows.Forms.Label lblProductNameTitle;
        private System.Windows.Forms.Label lblQtyTitle;
        private System.Windows.Forms.Label lblSellPriceTitle;
        private PosBar.Repeater rOrderItem;
        private PosBar.PushButton pbtnOrderItemPrev;
        private System.Windows.Forms.Label lblPriceTitle;
        private PosBar.PushButton pbtnOrderItemNext;
        private System.Windows.Forms.LinkLabel lnklblTips;
        private System.Windows.Forms.ContextMenuStrip cmsItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyProductName;
        private System.ComponentModel.IContainer components = null;
        private readonly RepeaterPager<Ticket> orders;
        private readonly RepeaterPager<TicketItem> orderItems;
        /// <summary>
        /// The range is half-open: startDate is the first day included and endDate is the day after
        /// the last day, so the default covers today only.
        /// </summary>
        private DateTime startDate = DateTime.Today;
        private DateTime endDate = DateTime.Today.AddDays(1);

        /// <summary>The table (plate) whose tickets are shown when opened from the plate area.</summary>
        public TableStatus OldTableStatus { get; set; }

        /// <summary>Opened from the plate area (LorroDor) of the Chinese food page.</summary>
        public bool IsFromLorroDorArea { get; set; }

        public frmSalesTicket()
        {
            InitializeComponent();
            // Ten tickets per page, each row showing number, time and total; the lines pager below
            // likewise shows ten rows of name, quantity, sell price and real price.
            orders = new RepeaterPager<Ticket>(rOrders, pnlOrderPage, 10,
                t => t.Sn + "    " + t.Datetime.ToString("MM-dd HH:mm") + "    " + t.TotalAmount.ToString("0.##"));
            orderItems = new RepeaterPager<TicketItem>(rOrderItem, pnlOrderItemPage, 10,
                i => i.Name + "    " + i.Quantity.ToString("0.###") + "    " + i.SellPrice.ToString("0.##") + "    " + i.RealPrice.ToString("0.##"));
            // Every change of the picked ticket, including the one made when a new list is loaded,
            // refreshes the lines panel through ShowTicket.
            orders.SelectedChanged += ShowTicket;
        }

        /// <summary>
        /// Resolved from the container on each use, so every call goes through it with a null check
        /// instead of keeping it in a field.
        /// </summary>
        private static ITicketRepository TicketRepository => ObjectsContainer.GetObject<ITicketRepository>();

        private Ticket SelectedTicket => orders.Selected;

        private void frmSalesTicket_Load(object sender, EventArgs e)
        {
            pnlSearch.Visible = false;
            pbtnPrintOrder.Visible = false;
            if (OldTableStatus != null && !string.IsNullOrEmpty(OldTableStatus.MarkNo))
            {
                // Put in the search box before SetRange so that the first load already filters by
                // this table's plate number.
                txtSearch.Text = OldTableStatus.MarkNo;
            }
            SetRange(DateTime.Today, DateTime.Today.AddDays(1));
        }

        /// <summary>Loads the tickets of the range and the search text, first page, first ticket picked.</summary>
        internal void LoadTickets()
        {
            var key = txtSearch.Text?.Trim();
            List<Ticket> tickets;
            try
            {
                // Page 1 with int.MaxValue as the page size fetches every match in one call, and
                // the pagers then page the list locally; a missing repository or a null result
                // gives an empty list.
                tickets = TicketRepository?.GetTicketListPager(key, startDate, endDate, 1, int.MaxValue) ?? new List<Ticket>();
            }
            catch (Exception ex)
            {
                // A failed read is logged and shown as an empty list, so the form still opens.
                LoggerFactory.GetLogger().ErrorAsync("读取销售单据出错：" + ex);
                tickets = new List<Ticket>();
            }
            // Newest ticket first.
            orders.SetItems(tickets.OrderByDescending(t => t.Datetime));
        }

        internal IReadOnlyList<Ticket> Tickets => orders.Items;

        private void SetRange(DateTime start, DateTime end)
        {
            startDate = start;
            endDate = end;
            dtpStartDate.Value = start;
            // The end picker shows the last day included, one day before endDate: for today's
            // range endDate is tomorrow, so both pickers show today. If that day would fall before
            // the start, the start is shown instead.
            dtpEndDate.Value = end.AddDays(-1) < start ? start : end.AddDays(-1);
            LoadTickets();
        }

        private void ShowTicket(Ticket ticket)
        {
            // With no ticket picked the lines are cleared; a missing repository or a null result
            // also gives no lines.
            var items = ticket == null ? new List<TicketItem>() : (TicketRepository?.GetTicketItemByTicketId(ticket.UId)?.ToList() ?? new List<TicketItem>());
            orderItems.SetItems(items);
            lblQty.Text = "件数：".Localize() + items.Sum(i => i.Quantity).ToString("0.###");
            lblTotalAmount.Text = "总额：".Localize() + (ticket?.TotalAmount ?? 0m).ToString("0.##");
            // Falls back to the member number only when the member name is null, not when it is
            // empty.
            lblCustomer.Text = "会员：".Localize() + (ticket?.Customer ?? ticket?.CustomerNumber);
            lblCustomerTel.Text = "电话：".Localize() + ticket?.CustomerTel;
            // A ticket can be reversed or refunded only while neither its Reversed nor its Refund
            // flag is set; after one of them, all three change buttons turn off.
            bool canChange = ticket != null && ticket.Reversed == 0 && ticket.Refund == 0;
            pbtnReversed.Enabled = canChange;
            btnRefundOrder.Enabled = canChange;
            pbtnRefundX.Enabled = canChange;
            pbtnPrintOrder.Enabled = ticket != null;
        }

        private void pbtnToday_Click(object sender, EventArgs e)
        {
            SetRange(DateTime.Today, DateTime.Today.AddDays(1));
        }

        private void pbtnThreeDay_Click(object sender, EventArgs e)
        {
            // Three days means today and the two days before it.
            SetRange(DateTime.Today.AddDays(-2), DateTime.Today.AddDays(1));
        }

        private void pbtnWeek_Click(object sender, EventArgs e)
        {
            // Seven days: today and the six days before it.
            SetRange(DateTime.Today.AddDays(-6), DateTime.Today.AddDays(1));
        }

        private void pbtnMonth_Click(object sender, EventArgs e)
        {
            // From the same day last month through today.
            SetRange(DateTime.Today.AddMonths(-1), DateTime.Today.AddDays(1));
        }

        private void pbtnOpenSearch_Click(object sender, EventArgs e)
        {
            pnlSearch.Visible = !pnlSearch.Visible;
        }

        private void pbtnSearch_Click(object sender, EventArgs e)
        {
            // Takes the range from the pickers, dropping the time part, and adds a day to the end
            // so the last picked day is included; the search text stays as it is.
            startDate = dtpStartDate.Value.Date;
            endDate = dtpEndDate.Value.Date.AddDays(1);
            LoadTickets();
        }

        private void pbCanelSearch_Click(object sender, EventArgs e)
        {
            // Clears only the text; the current date range is kept for the reload.
            txtSearch.Text = string.Empty;
            LoadTickets();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marks Enter as handled so it is not processed further once the search has run.
                e.Handled = true;
                LoadTickets();
            }
        }

        private void txtSearch_Click(object sender, EventArgs e)
        {
            // Selecting all on click lets the next typed text replace the old search.
            txtSearch.SelectAll();
        }

        private void txtSearch_MouseClick(object sender, MouseEventArgs e)
        {
            txtSearch.Focus();
        }

        private void pbtnOrderPrev_Click(object sender, EventArgs e)
        {
            orders.Prev();
        }

        private void pbtnOrderNext_Click(object sender, EventArgs e)
        {
            orders.Next();
        }

        private void btnOrderItemPrev_Click(object sender, EventArgs e)
        {
            orderItems.Prev();
        }

        private void btnOrderItemNext_Click(object sender, EventArgs e)
        {
            orderItems.Next();
        }

        /// <summary>
        /// Reprints the picked ticket: the reprint is a host action (BaseClientAction.RePrint), whose file is left
        /// out of the build (written for a newer host client), so the button is hidden on load and the handler
        /// only answers so.
        /// </summary>
        private void pbtnPrintOrder_Click(object sender, EventArgs e)
        {
            // Nothing is sent anywhere; a picked ticket only gets the message, and no ticket gets
            // nothing.
            if (SelectedTicket != null)
            {
                AppMessageBox.Show("主机服务未启用，无法重新打印！".Localize());
            }
        }

        /// <summary>Reverses (反结账) the picked ticket on the server after its check.</summary>
        private void pbtnReversed_Click(object sender, EventArgs e)
        {
            var ticket = SelectedTicket;
            if (ticket == null)
            {
                return;
            }
            // The service may be absent; that case is reported as a plain failure without a
            // confirmation prompt.
            var services = ObjectsContainer.GetObject<ITicketServices>(false);
            string msg = null;
            // The server-side check runs before the cashier is asked, so a ticket that cannot be
            // reversed shows the check's message and never reaches the prompt.
            if (services == null || !services.ReverseValidateTicket(ticket, out msg))
            {
                AppMessageBox.Show(services == null ? "反结账失败！".Localize() : msg);
                return;
            }
            if (AppMessageBox.Show("确定反结账该单据？".Localize(), "提示".Localize(), MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                return;
            }
            string message = null;
            // Sent with the signed-in cashier's id, or 0 when none is signed in, and an empty
            // remark; on failure the service's message is shown and the list stays as it was.
            if (!services.Reverse(ticket, SecurityContext.Cashier?.UId ?? 0, string.Empty, ref message))
            {
                AppMessageBox.Show(message);
                return;
            }
            // Reloading refreshes the Reversed flag, so the change buttons turn off for this
            // ticket.
            LoadTickets();
        }

        /// <summary>Refunds the whole picked ticket (退整单) on the server.</summary>
        private void btnRefundOrder_Click(object sender, EventArgs e)
        {
            var ticket = SelectedTicket;
            if (ticket == null)
            {
                return;
            }
            // Unlike the reverse action, the confirmation comes before the service lookup, and no
            // server-side check is made first.
            if (AppMessageBox.Show("确定退整单？".Localize(), "提示".Localize(), MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                return;
            }
            var services = ObjectsContainer.GetObject<ITicketServices>(false);
            long returnTicketUid = 0;
            bool addTicketOnly = false;
            string message = null;
            // The ticket's uid is sent as a string; the returned ticket uid and add-only flag are
            // not used afterwards.
            if (services == null || !services.RefundAll(new TicketRefundAllRequestModel
            {
                ticketUid = ticket.UId.ToString(),
                cashierUid = SecurityContext.Cashier?.UId ?? 0,
                refundComment = string.Empty
            }, ref returnTicketUid, ref addTicketOnly, ref message))
            {
                // An empty message from the service is replaced by a generic refund-failed text.
                AppMessageBox.Show(string.IsNullOrEmpty(message) ? "退货失败！".Localize() : message);
                return;
            }
            LoadTickets();
        }

        /// <summary>The refund of the picked ticket (退货): the whole ticket, as 退整单.</summary>
        private void pbtnRefund_Click(object sender, EventArgs e)
        {
            // Goes through the same confirmation and service call as the whole-ticket refund.
            btnRefundOrder_Click(sender, e);
        }

        /// <summary>Takes a deposited item (取件) of the picked ticket's member.</summary>
        private void btnTakeDeposit_Click(object sender, EventArgs e)
        {
            ShowDeposit(true);
        }

        /// <summary>Deposits (寄件) items of the picked ticket's member.</summary>
        private void btnDeposit_Click(object sender, EventArgs e)
        {
            ShowDeposit(false);
        }

        /// <summary>
        /// Shared by the deposit and recharge actions: it shows the message itself and returns null
        /// whenever the action has to stop.
        /// </summary>
        private Customer FindCustomer(Ticket ticket)
        {
            if (ticket == null || string.IsNullOrEmpty(ticket.CustomerNumber))
            {
                AppMessageBox.Show("该单据没有会员！".Localize());
                return null;
            }
            Customer customer;
            string msg;
            if (!CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, ticket.CustomerNumber, out customer, out msg) || customer == null)
            {
                // The network-error label is shown when the member query fails or returns no
                // member, and hidden again after a successful lookup.
                lblNetErr.Visible = true;
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "未找到会员！".Localize() : msg);
                return null;
            }
            lblNetErr.Visible = false;
            return customer;
        }

        private void ShowDeposit(bool take)
        {
            var ticket = SelectedTicket;
            var customer = FindCustomer(ticket);
            if (customer == null)
            {
                return;
            }
            var service = ObjectsContainer.GetObject<IProductDepositServices>();
            if (take)
            {
                // A null result is treated as no deposits.
                var deposits = service.QueryCustomerDeposit(new QueryCustomerProductDepositRequest { customerUid = customer.UId }) ?? new List<CustomerProductDepositItem>();
                if (deposits.Count == 0)
                {
                    AppMessageBox.Show("该会员没有寄存的商品！".Localize());
                    return;
                }
                using (var frm = new frmTakeDeposit(deposits, customer))
                {
                    frm.ShowDialogEx();
                }
                return;
            }
            // Only the loaded lines of the picked ticket with a positive quantity are deposited;
            // if none are left, the action ends without a message.
            var items = orderItems.Items.Where(i => i.Quantity > 0).ToList();
            if (items.Count == 0)
            {
                return;
            }
            // A new uid is made for each deposit; the ticket number goes into the remark, and each
            // line becomes one item with its product uid and quantity.
            var deposit = new PeltaLin.Domain.Objects.ProductDeposit
            {
                uid = UIdGenerator.CreateNew(),
                customerUid = customer.UId,
                cashierUid = SecurityContext.Cashier?.UId ?? 0,
                depositTime = DateTime.Now,
                remark = ticket.Sn,
                items = items.Select(i => new PeltaLin.Domain.Objects.DepositItem { productUid = i.ProductUId, depositQuantity = i.Quantity }).ToList()
            };
            // Only success or failure is reported; the service gives no reason.
            AppMessageBox.Show(service.AddDeposit(new AddDepositRequest { deposit = deposit }) ? "寄件成功！".Localize() : "寄件失败！".Localize());
        }

        /// <summary>The recharges of the picked ticket's member (the member's recharge history page).</summary>
        private void pbtnRechargeDetails_Click(object sender, EventArgs e)
        {
            var customer = FindCustomer(SelectedTicket);
            if (customer == null)
            {
                return;
            }
            using (var frm = new frmMember(customer))
            {
                frm.ShowDialogEx();
            }
        }

        private void lnklblTips_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The hint stays for 3000 ms.
            toolTip.Show("输入单据号/牌号/会员号/手机号/网单号  进行搜索".Localize(), lnklblTips, 3000);
        }

        private void tsmiCopyProductName_Click(object sender, EventArgs e)
        {
            // Uses the picked line of the lines pager, so the menu copies nothing when no line is
            // picked or the name is empty.
            var item = orderItems.Selected;
            if (item != null && !string.IsNullOrEmpty(item.Name))
            {
                Clipboard.SetText(item.Name);
            }
        }

        private void frmSalesTicket_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the form the same way as the return button.
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the designer's component container before the base form disposes
                // itself.
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
