/*
 * Shows the held orders grouped by mark and lets staff act on the one picked. Two RepeaterPager
 * instances drive the screen: picking an order calls ShowOrder, which reads every held order under
 * that mark and shows all their lines together, so one mark can span several held orders with
 * separate uids. Every write goes through the hang-order repository. Changes to lines rewrite all
 * lines of one held order through SaveItems, and changes to an order rewrite each held order of
 * the mark through RewriteOrders. Split mode keeps its own state in splitting and splitItems, and
 * ShowOrder always ends it, so picking another order drops a half-made split.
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

namespace PosTouch
{
    /// <summary>
    /// The held orders of the take-order (点单) screen, code half of ucTakeOrderList.designer.cs: the held
    /// orders by mark (rHangOrder, searched by mark or table name), the lines of the one picked
    /// (rHangOrderItem), its member, cashier, guider, remark and amount. 作废 voids the order; 拆单 moves the
    /// lines picked to a new mark; the price of a line can be changed (pnlEditPrice); a line can be marked
    /// served, not served or urged (cmsServing); 叫起 starts the serving of all lines. 收银, 再编辑 and 追加
    /// take the order's mark into the till (GlobalProperty.CURRENTTAKEORDERMARKNO) and ask the owner to
    /// check it out, edit it or add to it (OrderRequested); 打印 asks it to print (PrintRequested); 区域
    /// switches to the tables (AreaSwitchClicked).
    /// </summary>
    public partial class ucTakeOrderList : UserControl
    {
        /// <summary>
        /// These controls are null until the constructor calls InitializeComponent, which is why
        /// the pagers below are built only after that call.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip cmsServing;
        private System.Windows.Forms.ToolStripMenuItem tsmiServeDishes;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiReturnDishes;
        private System.Windows.Forms.ToolStripSeparator tss;
        private System.Windows.Forms.ToolStripMenuItem tsmiUrgedDishes;
        private PosBar.PanelX pnlContent;
        private PosBar.PanelX panelX3;
        private PosBar.PushButton pbtnClear;
        private PosBar.SearchBar sbSearch;
        private PosBar.WatermakTextBox txtSearch;
        private PosBar.PushButton pbtnSearch;
        private System.Windows.Forms.Panel pnlOrderDetail;
        private System.Windows.Forms.Label lblyifuqing;
        private System.Windows.Forms.Label lblGuider;
        private PosBar.PanelX pRemarkEditor;
        private System.Windows.Forms.TextBox txtRemark;
        private System.Windows.Forms.Panel pnlEditPrice;
        private PosBar.PushButton pbtnCancel;
        private PosBar.PushButton pbtnSavePrice;
        private System.Windows.Forms.TextBox txtEditPrice;
        private PosTouch.AppControl.ucNumeric nKeyboard;
        private System.Windows.Forms.Label lblCustomer;
        private System.Windows.Forms.Label label5;
        private PosBar.PanelX pCustomerDetails;
        private PosBar.PanelX pDetails;
        private PosBar.PanelX pCustomer;
        private PosBar.PanelX panelX6;
        private System.Windows.Forms.Label lblLevel;
        private System.Windows.Forms.Label label4;
        private PosBar.PanelX panelX5;
        private System.Windows.Forms.Label lblCustomerTel;
        private System.Windows.Forms.Label label3;
        private PosBar.PanelX panelX4;
        private System.Windows.Forms.Label lblCustomerName;
        private System.Windows.Forms.Label label2;
        private PosBar.PanelX panelX2;
        private PosBar.PushButton pbtnEdit;
        private PosBar.PushButton pbtnServe;
        private PosBar.PushButton pbtnHangOrderItemPrev;
        private PosBar.PushButton pbtnHangOrderItemNext;
        private PosBar.PushButton pbtnSplitCancel;
        private PosBar.PushButton pbtnSplitOk;
        private PosBar.PushButton pbtnTakeOrder;
        private PosBar.PushButton pbtnRemove;
        private PosBar.PushButton pbtnCashier;
        private PosBar.PushButton pbtnDeliveryPrint;
        private PosBar.PushButton pbtnSplit;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblRemark;
        private System.Windows.Forms.PictureBox pbRemark;
        private System.Windows.Forms.Label lblCashier;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblQty;
        private PosBar.PanelX panelX1;
        private System.Windows.Forms.Label lblQtyTitle;
        private System.Windows.Forms.Label lblPNameTitle;
        private System.Windows.Forms.Label lblSellPriceTitle;
        private System.Windows.Forms.Label lblTotalAmount;
        private PosBar.PushButton pbtnShowKeyboard;
        private PosBar.Repeater pnlHangOrderItem;
        private PosBar.Repeater rHangOrderItem;
        private PosBar.PanelX pnlServing;
        private PosBar.PushButton pbtnKnown;
        private PosBar.PanelX pnlOrder;
        private PosBar.PushButton btnEmpty;
        private PosBar.PanelX pnlOrderPage;
        private PosBar.PanelX pnlHangOrderPage;
        private PosBar.PushButton pbtnHangOrderPrev;
        private PosBar.PushButton pbtnHangOrderNext;
        private PosBar.Repeater rHangOrder;
        private PosBar.PanelX pnlOrderTitle;
        private System.ComponentModel.IContainer components = null;

        /// <summary>What the owner is asked to do with the order picked.</summary>
        public enum OrderAction
        {
            Cashier,
            Edit,
            Append
        }

        /// <summary>
        /// Pager over the held orders, eight to a page; its Selected order is the one that every
        /// button and editor acts on.
        /// </summary>
        private readonly RepeaterPager<HangOrder> orders;
        /// <summary>
        /// Pager over the lines of all held orders that share the picked mark, ten to a page.
        /// </summary>
        private readonly RepeaterPager<HangOrderItem> items;
        /// <summary>
        /// Lines ticked while splitting. ItemText puts a tick before them, and EndSplit empties the
        /// list.
        /// </summary>
        private readonly List<HangOrderItem> splitItems = new List<HangOrderItem>();
        /// <summary>
        /// True only between pbtnSplit_Click and EndSplit; ItemClicked ignores line clicks at all
        /// other times.
        /// </summary>
        private bool splitting;

        public ucTakeOrderList()
        {
            InitializeComponent();
            // Each order row shows the mark, the table name and the total; mark 12 on table A3
            // with 58.5 gives "12  A3  ¥58.50", and a null ByName leaves the middle blank.
            orders = new RepeaterPager<HangOrder>(rHangOrder, pnlHangOrderPage, 8,
                o => o.MarkNo + "  " + (o.ByName ?? string.Empty) + "  ¥" + o.TotalAmount.ToString("0.00"));
            // The lines pager gets no page panel, and only pbtnHangOrderItemPrev and
            // pbtnHangOrderItemNext page it.
            items = new RepeaterPager<HangOrderItem>(rHangOrderItem, null, 10, ItemText);
            orders.SelectedChanged += ShowOrder;
            items.SelectedChanged += ItemClicked;
            // The serving menu belongs to the line list; cmsServing_Opening cancels it when no
            // line is picked.
            rHangOrderItem.ContextMenuStrip = cmsServing;
        }

        /// <summary>The owner is asked to check out, edit or add to the held order of the mark.</summary>
        public event Action<OrderAction, long> OrderRequested;

        /// <summary>The owner is asked to print the held order of the mark.</summary>
        public event Action<long> PrintRequested;

        /// <summary>The 区域 key: the owner switches to the tables.</summary>
        public event EventHandler AreaSwitchClicked;

        /// <summary>
        /// Looked up on every access rather than cached; every caller handles a null result by
        /// doing nothing or returning false.
        /// </summary>
        private static IHangOrderRepository Repository => ObjectsContainer.GetObject<IHangOrderRepository>(false);

        private HangOrder SelectedOrder => orders.Selected;

        internal IReadOnlyList<HangOrder> Orders => orders.Items;

        internal IReadOnlyList<HangOrderItem> Items => items.Items;

        private string ItemText(HangOrderItem item)
        {
            var name = item.BelongProduct?.name;
            if (string.IsNullOrEmpty(name))
            {
                // The loaded product is stored on the line, so later renders of the same line skip
                // this lookup; without a product name the barcode is shown.
                item.BelongProduct = ObjectsContainer.GetObject<IProductRepository>(false)?.GetProductByUId(item.ProductUId);
                name = item.BelongProduct?.name ?? item.Barcode;
            }
            // The tick reflects splitItems, so ItemClicked and pbtnSplit_Click re-render after
            // changing it.
            var mark = splitItems.Contains(item) ? "√ " : string.Empty;
            var serving = item.ServingTime.HasValue ? "  (" + "已上菜".Localize() + ")" : string.Empty;
            // A line of 1.5 at 12 gives "name    1.5    12.00"; "0.###" drops trailing zeros, so a
            // quantity of 2 shows as "2".
            return mark + name + "    " + item.Quantity.ToString("0.###") + "    " + item.CurrPrice.ToString("0.00") + serving;
        }

        private void ucTakeOrderList_Load(object sender, EventArgs e)
        {
            // Hides the price editor, the serving reminder, the remark editor and the split keys
            // before the first read.
            pnlEditPrice.Visible = false;
            pnlServing.Visible = false;
            pRemarkEditor.Visible = false;
            pbtnSplitOk.Visible = false;
            pbtnSplitCancel.Visible = false;
            LoadOrders();
        }

        /// <summary>The held orders (one per mark, newest first), filtered by the search text; the first is picked.</summary>
        public void LoadOrders()
        {
            var key = txtSearch.Text?.Trim();
            IEnumerable<HangOrder> list = Repository?.GetAllHangOrdersForAppointment() ?? new List<HangOrder>();
            // One row per mark. GroupBy keeps the first held order of each mark in repository
            // order, then the rows sort newest first by that order's Datetime; two held orders
            // with mark 7 show as a single row.
            list = list.GroupBy(o => o.MarkNo).Select(g => g.First()).OrderByDescending(o => o.Datetime);
            if (!string.IsNullOrEmpty(key))
            {
                // A plain, case-sensitive substring match on the mark digits or the table name, so
                // the key "1" matches marks 1, 10 and 21.
                list = list.Where(o => o.MarkNo.ToString().Contains(key) || (o.ByName ?? string.Empty).Contains(key));
            }
            orders.SetItems(list);
        }

        private void ShowOrder(HangOrder order)
        {
            // The split ends first because the ticked lines belong to the order that was shown
            // before.
            EndSplit();
            var repository = Repository;
            var list = order == null || repository == null ? new List<HangOrderItem>()
                : repository.GetAllHangOrdersByMarkNO(order.MarkNo).SelectMany(o => repository.GetHangOrderItemsByHangOrderUid(o.UId)).ToList();
            items.SetItems(list, false);
            // The count is the sum of the quantities, so lines of 2 and 0.5 give "共 2.5 件".
            lblQty.Text = string.Format("共 {0} 件".Localize(), list.Sum(i => i.Quantity).ToString("0.###"));
            // The amount is computed from the lines, not read from TotalAmount: 2 × 10.00 plus 1 ×
            // 5.50 gives 25.50.
            lblTotalAmount.Text = "应收：¥".Localize() + list.Sum(i => i.CurrPrice * i.Quantity).ToString("0.00");
            // The member's name is preferred, then the member number, then blank.
            lblCustomer.Text = order?.Customer ?? order?.CustomerNumber ?? string.Empty;
            lblRemark.Text = order?.Remark ?? string.Empty;
            lblyifuqing.Visible = order != null && order.PayFlag == 1;
            lblGuider.Text = "导购员：".Localize() + string.Join(",", (order?.saleGuiderList ?? new List<SaleGuider>()).Select(g => g.GuiderName));
            // The cashier's name shows only when the order's cashier is the one signed in; with
            // nobody signed in, the -1 cannot match a uid, so the label stays bare.
            lblCashier.Text = "收银员：".Localize() + (order != null && order.CashierUId == (SecurityContext.Cashier?.UId ?? -1) ? SecurityContext.Cashier.Name : string.Empty);
            // The reminder shows when the order is more than 30 minutes old and at least one line
            // has no ServingTime; pbtnKnown_Click hides it until the next ShowOrder.
            pnlServing.Visible = order != null && (DateTime.Now - order.Datetime).TotalMinutes > 30 && list.Any(i => !i.ServingTime.HasValue);
        }

        private void ItemClicked(HangOrderItem item)
        {
            if (item == null || !splitting)
            {
                return;
            }
            // Remove returns false when the line was not ticked, so each click toggles the tick.
            if (!splitItems.Remove(item))
            {
                splitItems.Add(item);
            }
            items.Render();
        }

        /// <summary>Writes the lines of the held order again (its lines are deleted and added back).</summary>
        private static bool SaveItems(long hangOrderUid, IEnumerable<HangOrderItem> orderItems)
        {
            var repository = Repository;
            var list = orderItems.ToList();
            // Lines are deleted before they are added. With an empty list only the delete runs,
            // and with no repository the result is false before anything is written.
            return repository != null && repository.DeleteHangOrderItemsByHangOrderUid(hangOrderUid) && (list.Count == 0 || repository.AddHangOrderItems(list));
        }

        /// <summary>
        /// Changes the held orders of the mark and writes each again under its own uid with its lines: the
        /// repository updates only a held order's data, so the order (and its lines) is deleted and added back.
        /// </summary>
        internal static bool RewriteOrders(long markNO, Action<HangOrder> change)
        {
            var repository = Repository;
            if (repository == null)
            {
                return false;
            }
            bool ok = true;
            foreach (var held in repository.GetAllHangOrdersByMarkNO(markNO))
            {
                // The lines are read before the change and the delete, then added back unchanged
                // with the order.
                var heldItems = repository.GetHangOrderItemsByHangOrderUid(held.UId).ToList();
                change(held);
                // The &= lets the loop go on after a failure, so later held orders are still
                // rewritten, and the result is false if any of them failed. The && chain skips the
                // add when the delete fails.
                ok &= repository.DeleteHangOrderByHangOrderUid(held.UId) && repository.AddHangOrder(held)
                    && (heldItems.Count == 0 || repository.AddHangOrderItems(heldItems));
            }
            return ok;
        }

        /// <summary>Voids the held order of the mark picked (all its orders), also online.</summary>
        internal bool RemoveOrder(HangOrder order)
        {
            var repository = Repository;
            if (order == null || repository == null)
            {
                return false;
            }
            bool ok = true;
            foreach (var held in repository.GetAllHangOrdersByMarkNO(order.MarkNo))
            {
                ok &= repository.DeleteHangOrderByHangOrderUid(held.UId);
                // The online removal runs for every held order, even when the local delete failed;
                // only the local results decide the return value.
                HangManager.RemoveHangorderInOnline(held.UId, held.TableUId);
            }
            return ok;
        }

        private void pbtnRemove_Click(object sender, EventArgs e)
        {
            var order = SelectedOrder;
            if (order == null || AppMessageBox.Show("确定作废该单据？".Localize(), "提示".Localize(), MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                return;
            }
            if (!RemoveOrder(order))
            {
                AppMessageBox.Show("作废失败！".Localize());
            }
            // The list is reloaded even after a failure, so the rows match what is stored.
            LoadOrders();
        }

        private void RequestOrder(OrderAction action)
        {
            var order = SelectedOrder;
            if (order == null)
            {
                return;
            }
            // The mark is stored globally before the event is raised, so a handler can read it
            // from GlobalProperty.
            GlobalProperty.CURRENTTAKEORDERMARKNO = order.MarkNo;
            OrderRequested?.Invoke(action, order.MarkNo);
        }

        private void pbtnCashier_Click(object sender, EventArgs e)
        {
            RequestOrder(OrderAction.Cashier);
        }

        private void pbtnEdit_Click(object sender, EventArgs e)
        {
            RequestOrder(OrderAction.Edit);
        }

        private void pbtnTakeOrder_Click(object sender, EventArgs e)
        {
            RequestOrder(OrderAction.Append);
        }

        private void pbtnDeliveryPrint_Click(object sender, EventArgs e)
        {
            if (SelectedOrder != null)
            {
                PrintRequested?.Invoke(SelectedOrder.MarkNo);
            }
        }

        /// <summary>叫起: the serving of every line of the order starts now.</summary>
        private void pbtnServe_Click(object sender, EventArgs e)
        {
            var order = SelectedOrder;
            if (order == null)
            {
                return;
            }
            // Lines are grouped by their own held order because SaveItems rewrites one held order
            // at a time, and every line gets the current time as its serving start.
            foreach (var group in items.Items.GroupBy(i => i.HangOrderUId))
            {
                foreach (var item in group)
                {
                    item.ServingStartTime = DateTime.Now;
                }
                SaveItems(group.Key, group);
            }
            // Re-reads the lines from the repository, so the view shows what was saved.
            ShowOrder(order);
        }

        private void pbtnSplit_Click(object sender, EventArgs e)
        {
            // At least two lines are needed, since SplitOrder refuses to move every line.
            if (SelectedOrder == null || items.Items.Count < 2)
            {
                return;
            }
            splitting = true;
            splitItems.Clear();
            pbtnSplitOk.Visible = true;
            pbtnSplitCancel.Visible = true;
            items.Render();
        }

        /// <summary>
        /// Does not re-render; callers that stay on the same order call items.Render themselves.
        /// </summary>
        private void EndSplit()
        {
            splitting = false;
            splitItems.Clear();
            pbtnSplitOk.Visible = false;
            pbtnSplitCancel.Visible = false;
        }

        private void pbtnSplitCancel_Click(object sender, EventArgs e)
        {
            EndSplit();
            items.Render();
        }

        /// <summary>Moves the lines picked to a new held order under the next free mark; false when nothing or everything is picked.</summary>
        internal bool SplitOrder(HangOrder order, IList<HangOrderItem> moved)
        {
            var repository = Repository;
            // moved.Count >= items.Items.Count rejects moving every line, which would leave the
            // source mark empty.
            if (repository == null || order == null || moved.Count == 0 || moved.Count >= items.Items.Count)
            {
                return false;
            }
            // The new mark is one more than the highest held mark: marks 3, 8 and 5 give 9, and no
            // held orders at all give 1.
            var newMark = (repository.GetAllHangOrdersForAppointment().Select(o => o.MarkNo).DefaultIfEmpty(0).Max()) + 1;
            var newOrder = new HangOrder
            {
                UId = UIdGenerator.CreateNew(),
                CashierUId = order.CashierUId,
                Datetime = DateTime.Now,
                CustomerNumber = order.CustomerNumber,
                Customer = order.Customer,
                AreaUId = order.AreaUId,
                TableUId = order.TableUId,
                MarkNo = newMark,
                ByName = order.ByName,
                Discount = order.Discount,
                TotalAmount = moved.Sum(i => i.CurrPrice * i.Quantity),
                Remark = order.Remark
            };
            // The new order is added before any line moves; if the add fails, nothing else is
            // changed.
            if (!repository.AddHangOrder(newOrder))
            {
                return false;
            }
            foreach (var group in moved.GroupBy(i => i.HangOrderUId).ToList())
            {
                // Each source held order keeps only its unmoved lines, and they are rewritten so
                // the moved lines drop out of it.
                var kept = items.Items.Where(i => i.HangOrderUId == group.Key && !moved.Contains(i)).ToList();
                SaveItems(group.Key, kept);
            }
            foreach (var item in moved)
            {
                // Moved lines take the new order's uid before they are added; the new order's
                // TotalAmount was already summed from them.
                item.HangOrderUId = newOrder.UId;
            }
            return repository.AddHangOrderItems(moved);
        }

        private void pbtnSplitOk_Click(object sender, EventArgs e)
        {
            // Any false result of SplitOrder, including when every line is picked, shows this
            // message and keeps split mode open.
            if (!SplitOrder(SelectedOrder, splitItems.ToList()))
            {
                AppMessageBox.Show("请选择要拆出的商品！".Localize());
                return;
            }
            EndSplit();
            LoadOrders();
        }

        private void pbtnHangOrderPrev_Click(object sender, EventArgs e)
        {
            orders.Prev();
        }

        private void pbtnHangOrderNext_Click(object sender, EventArgs e)
        {
            orders.Next();
        }

        private void pbtnHangOrderItemPrev_Click(object sender, EventArgs e)
        {
            items.Prev();
        }

        private void pbtnHangOrderItemNext_Click(object sender, EventArgs e)
        {
            items.Next();
        }

        private void pbtnClear_Click(object sender, EventArgs e)
        {
            txtSearch.Text = string.Empty;
            LoadOrders();
        }

        private void pbtnSearch_Click(object sender, EventArgs e)
        {
            LoadOrders();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                LoadOrders();
            }
        }

        private void btnArea_Click(object sender, EventArgs e)
        {
            AreaSwitchClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The price editor opens on the line picked (the serving menu's line).</summary>
        private HangOrderItem editedItem;

        private void pbtnShowKeyboard_Click(object sender, EventArgs e)
        {
            // Falls back to the first line when none is picked.
            editedItem = items.Selected ?? items.Items.FirstOrDefault();
            if (editedItem == null)
            {
                return;
            }
            txtEditPrice.Text = editedItem.CurrPrice.ToString("0.00");
            pnlEditPrice.Visible = true;
            nKeyboard.Visible = true;
            txtEditPrice.Focus();
            txtEditPrice.SelectAll();
        }

        private void nKeyboard_Click(object sender, EventArgs e)
        {
            txtEditPrice.Focus();
        }

        private void txtEditPrice_TextChanged(object sender, EventArgs e)
        {
            decimal price;
            // Save is enabled only for a number of zero or more, parsed with the current culture's
            // number format.
            pbtnSavePrice.Enabled = decimal.TryParse(txtEditPrice.Text, out price) && price >= 0;
        }

        private void pbtnSavePrice_Click(object sender, EventArgs e)
        {
            decimal price;
            // Applies the same rule again at save time; nothing is saved for text that is not a
            // number or for a negative price.
            if (editedItem == null || !decimal.TryParse(txtEditPrice.Text, out price) || price < 0)
            {
                return;
            }
            // The line in memory changes first, then the repository is asked to store its price.
            editedItem.CurrPrice = price;
            Repository?.UpdateHangOrderItemPrice(new[] { editedItem });
            // Closes the editor and clears editedItem before the lines are read again.
            pbtnCancel_Click(sender, e);
            ShowOrder(SelectedOrder);
        }

        private void pbtnCancel_Click(object sender, EventArgs e)
        {
            pnlEditPrice.Visible = false;
            nKeyboard.Visible = false;
            editedItem = null;
        }

        private void cmsServing_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var item = items.Selected;
            if (item == null)
            {
                e.Cancel = true;
                return;
            }
            // Serve and urge apply only to lines not yet served, and return applies only to served
            // lines.
            tsmiServeDishes.Enabled = !item.ServingTime.HasValue;
            tsmiReturnDishes.Enabled = item.ServingTime.HasValue;
            tsmiUrgedDishes.Enabled = !item.ServingTime.HasValue;
        }

        private void SetServing(Action<HangOrderItem> change)
        {
            var item = items.Selected;
            if (item == null)
            {
                return;
            }
            // The change applies to the picked line, then every line of its held order is
            // rewritten, because SaveItems replaces all lines of one held order.
            change(item);
            SaveItems(item.HangOrderUId, items.Items.Where(i => i.HangOrderUId == item.HangOrderUId));
            items.Render();
        }

        private void tsmiServeDishes_Click(object sender, EventArgs e)
        {
            SetServing(i => i.ServingTime = DateTime.Now);
        }

        private void tsmiReturnDishes_Click(object sender, EventArgs e)
        {
            SetServing(i => i.ServingTime = null);
        }

        /// <summary>催菜: the line's serving starts again now.</summary>
        private void tsmiUrgedDishes_Click(object sender, EventArgs e)
        {
            SetServing(i => i.ServingStartTime = DateTime.Now);
        }

        private void pbtnKnown_Click(object sender, EventArgs e)
        {
            pnlServing.Visible = false;
        }

        /// <summary>The order's remark, edited in the remark editor and written to its held orders.</summary>
        private void pbRemark_Click(object sender, EventArgs e)
        {
            var order = SelectedOrder;
            var repository = Repository;
            if (order == null || repository == null)
            {
                return;
            }
            using (var frm = new frmEditorRemark { Title = "备注".Localize() })
            {
                if (frm.ShowDialogEx() != DialogResult.OK)
                {
                    return;
                }
                // The change is stored first, then the picked row and the label are updated in
                // memory, so no reload is needed.
                RewriteOrders(order.MarkNo, o => o.Remark = frm.OutRemark);
                order.Remark = frm.OutRemark;
                lblRemark.Text = frm.OutRemark;
            }
        }

        /// <summary>更换会员: a member found by the member module is put on the order's held orders.</summary>
        private void pCustomer_Click(object sender, EventArgs e)
        {
            var order = SelectedOrder;
            var repository = Repository;
            if (order == null || repository == null)
            {
                return;
            }
            var args = new RequestCustomerArgs { SelectorStyle = CustomerOperationType.Search };
            new RequestCustomerEvent().RaiseEvent(args);
            // A cancelled or failed search leaves the order unchanged.
            if (!args.IsSuccess || args.Customer == null)
            {
                return;
            }
            RewriteOrders(order.MarkNo, o =>
            {
                o.CustomerNumber = args.Customer.Number;
                o.Customer = args.Customer.Name;
            });
            order.CustomerNumber = args.Customer.Number;
            order.Customer = args.Customer.Name;
            ShowCustomer(args.Customer);
        }

        private void ShowCustomer(Customer customer)
        {
            lblCustomer.Text = customer?.Name ?? string.Empty;
            // With a null customer the labels keep only their captions.
            lblCustomerName.Text = "姓名：".Localize() + customer?.Name;
            lblCustomerTel.Text = "电话：".Localize() + customer?.Tel;
            lblLevel.Text = "等级：".Localize() + customer?.CustomerCategory?.name;
        }

        /// <summary>The member of the order (found by its number) in the member panel.</summary>
        private void lblCustomer_Click(object sender, EventArgs e)
        {
            var order = SelectedOrder;
            if (order == null || string.IsNullOrEmpty(order.CustomerNumber))
            {
                // An order without a member number sends the click to picking a member instead.
                pCustomer_Click(sender, e);
                return;
            }
            Customer customer;
            string msg;
            if (CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, order.CustomerNumber, out customer, out msg))
            {
                ShowCustomer(customer);
                // Each successful click toggles the panel, and Tag keeps the customer for
                // pDetails_Click.
                pCustomerDetails.Visible = !pCustomerDetails.Visible;
                pCustomerDetails.Tag = customer;
            }
            else if (!string.IsNullOrEmpty(msg))
            {
                AppMessageBox.Show(msg);
            }
        }

        private void pDetails_Click(object sender, EventArgs e)
        {
            // Nothing happens until lblCustomer_Click has stored a customer in Tag.
            var customer = pCustomerDetails.Tag as Customer;
            if (customer != null)
            {
                new RequestCustomerDetailEvent().RaiseEvent(new RequestCustomerDetailArgs { Customer = customer, SelectorStyle = CustomerDetailOperationType.Default });
            }
        }
    }
}
