/*
 * Shows today's web orders within a time window and search text, filters them by order state and
 * by platform, and runs order actions on them one at a time or in a batch. LoadOrders reads the
 * orders into the shared orders list and hands off to ShowOrders. ShowOrders applies chosenState
 * and chosenSource (null means all), sets every count badge and binds the list. Selections,
 * searches, timer ticks and finished actions all go back through this path. Each state and
 * platform item maps to a StateFilter whose Match predicate decides which orders belong to it, and
 * DoOrderAction rereads the stored order before acting on it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.ProductOrder
{
    /// <summary>
    /// 【网络订单】 The web-order window, code half of 074 ProductOrder/frmProductOrder.Designer.cs (its
    /// InitializeComponent) and frmProductOrder.cs (the kitchen notice, the checkout and the held
    /// sale of an order): the designer's controls, the web orders kept in posDB (socketOrder) of the
    /// day's time range (cBeginTime/cEndTime) and search text (wtxtSearch), shown in the order list
    /// (_ucExtendList) by state (rState: 待接单, 待厨打, 待配送, 待收银, 已完成, 已作废, 全部) and by
    /// platform (rSource), each with its count badge; the batch operation of the state chosen
    /// (pnlBatchOper); 售后 lists the orders whose refund is applied for; 设置 opens the web-order
    /// platform settings. The list refreshes itself every half minute while the window is open.
    /// </summary>
    public partial class frmProductOrder : BaseForm
    {
        #region 控件
        private System.ComponentModel.IContainer components;
        private PosBar.PanelX pnlConsole;
        private PosBar.RepeaterItem repeaterItem1;
        private PosBar.PanelX pnlSearch;
        private PosBar.RepeaterItem riSearch;
        private PosBar.WatermakTextBox wtxtSearch;
        private PosBar.SearchBar sbSearch;
        private PosBar.Container cBeginTime;
        private System.Windows.Forms.MaskedTextBox mtxtBeginTime;
        private PosBar.Container cEndTime;
        private System.Windows.Forms.MaskedTextBox mtxtEndTime;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.Label lblTitle;
        private PosBar.Triangle tReturn;
        private PosBar.RepeaterItem riHelp;
        private PosBar.Repeater rState;
        private PosBar.RepeaterItem riCancelOrder;
        private PosBar.RepeaterItem riCancelOrderCount;
        private PosBar.RepeaterItem riCompleteOrder;
        private PosBar.RepeaterItem riCompleteOrderCount;
        private PosBar.RepeaterItem riPendDispatching;
        private PosBar.RepeaterItem riPendDispatchingCount;
        private PosBar.RepeaterItem riPendCashier;
        private PosBar.RepeaterItem riPendCashierCount;
        private PosBar.RepeaterItem riPendKitchen;
        private PosBar.RepeaterItem riPendKitchenCount;
        private PosBar.RepeaterItem riPendReceive;
        private PosBar.RepeaterItem riPendReceiveCount;
        private PosBar.RepeaterItem riState;
        private PosBar.RoundButton rbtnState;
        private PosBar.Repeater rSource;
        private PosBar.RepeaterItem riObbeVanXSD;
        private PosBar.RepeaterItem riObbeVanXSDCount;
        private PosBar.RepeaterItem riJD;
        private PosBar.RepeaterItem riJDCount;
        private PosBar.RepeaterItem riObbeVan;
        private PosBar.RepeaterItem riObbeVanCount;
        private PosBar.RepeaterItem riKouBei;
        private PosBar.RepeaterItem riKouBeiCount;
        private PosBar.RepeaterItem riEleBe;
        private PosBar.RepeaterItem riEleBeCount;
        private PosBar.RepeaterItem riSelfRun;
        private PosBar.RepeaterItem riSelfRunCount;
        private PosBar.RepeaterItem riBaidu;
        private PosBar.RepeaterItem riBaiduCount;
        private PosBar.RepeaterItem riEle;
        private PosBar.RepeaterItem riEleCount;
        private PosBar.RepeaterItem riMeiTuan;
        private PosBar.RepeaterItem riMeiTuanCount;
        private PosBar.RepeaterItem riSource;
        private PosBar.RoundButton rbtnSource;
        private PosBar.PanelX pnlBatchOper;
        private PosBar.RepeaterItem riBatchOper;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ToolTip toolTip;
        #endregion

        /// <summary>The orders of the state and platform chosen.</summary>
        private readonly ucExtendList _ucExtendList;
        /// <summary>
        /// Used only by AfterSale_Click, to get the order numbers with a refund applied for.
        /// </summary>
        private readonly IProductOrderRepository productOrderRepository = ObjectsContainer.GetObject<IProductOrderRepository>(false);
        /// <summary>
        /// Created in the constructor with components, so it is disposed with the form. It is
        /// started after the first load and stopped when the form closes.
        /// </summary>
        private readonly Timer refreshTimer;

        /// <summary>Each state item: the orders it lists, its count badge and the batch operation it offers.</summary>
        private readonly Dictionary<PosBar.RepeaterItem, StateFilter> stateFilters;
        /// <summary>Each platform item: the orders it lists (by their source) and its count badge.</summary>
        private readonly Dictionary<PosBar.RepeaterItem, StateFilter> sourceFilters;
        /// <summary>
        /// Holds each state and platform item's designer background, captured before any marking,
        /// so Mark can restore items that are no longer chosen.
        /// </summary>
        private readonly Dictionary<Control, Color> itemColors = new Dictionary<Control, Color>();

        /// <summary>The orders of the time range and search text (or of the after-sale list).</summary>
        private List<SocketOrder> orders = new List<SocketOrder>();
        /// <summary>
        /// Null means all states (rbtnState checked), and chosenSource works the same way for
        /// platforms. ShowOrders reads both each time it runs.
        /// </summary>
        private PosBar.RepeaterItem chosenState;
        private PosBar.RepeaterItem chosenSource;

        /// <summary>
        /// InitializeComponent has to run before the dictionaries below are built, because they are
        /// keyed on its controls; a null key would make the Dictionary initializer throw.
        /// </summary>
        public frmProductOrder()
        {
            InitializeComponent();

            // The kitchen and dispatching items split the accepted orders on IsKitchen == 1, so
            // every accepted order falls under exactly one of them. A null batch text means the
            // state offers no batch panel.
            stateFilters = new Dictionary<PosBar.RepeaterItem, StateFilter>
            {
                { riPendReceive, new StateFilter(riPendReceiveCount, o => o.State == SocketOrderState.RECEIVE, "批量接单") },
                { riPendKitchen, new StateFilter(riPendKitchenCount, o => IsAccepted(o) && o.IsKitchen != 1, "批量通知厨房") },
                { riPendDispatching, new StateFilter(riPendDispatchingCount, o => IsAccepted(o) && o.IsKitchen == 1, null) },
                { riPendCashier, new StateFilter(riPendCashierCount, o => o.State == ProductOrderStateConstants.OrderShipped || o.State == ProductOrderStateConstants.OrderPlatformShipped, "批量收银") },
                { riCompleteOrder, new StateFilter(riCompleteOrderCount, o => o.State == ProductOrderStateConstants.OrderComplated, null) },
                { riCancelOrder, new StateFilter(riCancelOrderCount, o => o.State == ProductOrderStateConstants.OrderDeleted, null) },
            };
            // Each platform item compares against its fixed source string. The self-run item
            // instead takes orders with no source, or with a source containing "ziyin" in any
            // letter case.
            sourceFilters = new Dictionary<PosBar.RepeaterItem, StateFilter>
            {
                { riMeiTuan, SourceFilter(riMeiTuanCount, "MEITUAN_WAIMAI") },
                { riEle, SourceFilter(riEleCount, "ELEME_WAIMAI") },
                { riBaidu, SourceFilter(riBaiduCount, "BAIDU_WAIMAI") },
                { riEleBe, SourceFilter(riEleBeCount, "ELEBE_WAIMAI") },
                { riKouBei, SourceFilter(riKouBeiCount, "KOUBEI_WAIMAI") },
                { riObbeVan, SourceFilter(riObbeVanCount, "OBBEVAN_WAIMAI") },
                { riJD, SourceFilter(riJDCount, "JDDJ_MIAOSONG") },
                { riObbeVanXSD, SourceFilter(riObbeVanXSDCount, "OBBEVAN_HOUR") },
                { riSelfRun, new StateFilter(riSelfRunCount, o => string.IsNullOrEmpty(o.OrderSource) || o.OrderSource.ToLower().Contains("ziyin"), null) },
            };
            // Colors are read here, before Mark has changed any item, so itemColors keeps the
            // unchosen look.
            foreach (var item in stateFilters.Keys.Concat(sourceFilters.Keys))
            {
                itemColors[item] = item.BackColor;
            }

            // The list fills the client area to the right of the console panel and resizes with
            // the form. Its state label comes from GetStateText.
            _ucExtendList = new ucExtendList
            {
                Location = new Point(pnlConsole.Right, 0),
                Size = new Size(ClientSize.Width - pnlConsole.Right, ClientSize.Height),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                StateText = GetStateText,
            };
            _ucExtendList.ActionClicked += OnOrderAction;
            Controls.Add(_ucExtendList);
            // Keeps the message label on top of the list that was just added over the same area.
            lblMessage.BringToFront();

            // A 30 000 ms interval; each tick reloads with whatever times and search text the
            // boxes hold at that moment.
            refreshTimer = new Timer(components) { Interval = 30 * 1000 };
            refreshTimer.Tick += (sender, e) => LoadOrders();
        }

        /// <summary>
        /// An immutable triple of a badge, a membership predicate and an optional batch button
        /// text, shared by the state and platform items.
        /// </summary>
        private sealed class StateFilter
        {
            public StateFilter(PosBar.RepeaterItem count, Func<SocketOrder, bool> match, string batchOperation)
            {
                Count = count;
                Match = match;
                BatchOperation = batchOperation;
            }

            public PosBar.RepeaterItem Count { get; private set; }
            public Func<SocketOrder, bool> Match { get; private set; }
            public string BatchOperation { get; private set; }
        }

        /// <summary>The platform's orders: their source (a sub-platform's for the 翱象 orders) is the platform's.</summary>
        private static StateFilter SourceFilter(PosBar.RepeaterItem count, string orderSource)
        {
            // The sub-platform source wins when it is non-empty; otherwise OrderSource is used.
            // The comparison is exact and case-sensitive. For example, an empty GetOrderSource()
            // with OrderSource "ELEME_WAIMAI" matches the riEle item only.
            return new StateFilter(count, o => (string.IsNullOrEmpty(o.GetOrderSource()) ? o.OrderSource : o.GetOrderSource()) == orderSource, null);
        }

        /// <summary>Accepted, not yet shipped: waiting for the kitchen and the dispatch.</summary>
        private static bool IsAccepted(SocketOrder order)
        {
            // Both the kitchen and the dispatching filters use this, so a state added here shows
            // up under both of them.
            return order.State == ProductOrderStateConstants.OrderWaitingDispatch || order.State == ProductOrderStateConstants.OrderPlatformReceived;
        }

        private string GetStateText(SocketOrder order)
        {
            // Takes the first state item whose filter matches and uses its text. When none
            // matches, FirstOrDefault yields a default pair whose Key is null, and the raw numeric
            // State is shown instead.
            var state = stateFilters.FirstOrDefault(o => o.Value.Match(order)).Key;
            return state == null ? order.State.ToString() : state.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A thin wrapper around the string extension, so messages read Localize("…").
        /// </summary>
        private string Localize(string key)
        {
            return key.Localize();
        }

        #region 加载
        private void frmProductOrder_Load(object sender, EventArgs e)
        {
            // By default the window is the whole day. These texts follow the "HH时mm分" form that
            // ReadTime parses.
            mtxtBeginTime.Text = "00时00分";
            mtxtEndTime.Text = "23时59分";
            LoadOrders();
            // Started only after the first load, so the first refresh comes half a minute after
            // the window opens.
            refreshTimer.Start();
        }

        private void frmProductOrder_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopped here so that no tick reloads into a closing form.
            refreshTimer.Stop();
        }

        private void frmProductOrder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Reads the day's orders between the two times that hold the search text (in their order
        /// or day number, customer, phone, address or platform number) and shows them.
        /// </summary>
        private void LoadOrders()
        {
            var today = DateTime.Today;
            // An unreadable begin box falls back to midnight.
            var beginTime = today + ReadTime(mtxtBeginTime, TimeSpan.Zero);
            // Adding 59 seconds makes the end minute inclusive: "23时59分" becomes today 23:59:59,
            // and 12:30 covers up to 12:30:59.
            var endTime = today + ReadTime(mtxtEndTime, new TimeSpan(23, 59, 0)) + TimeSpan.FromSeconds(59);
            // An empty keyword keeps every order in the window.
            var keyword = wtxtSearch.Text.Trim();
            try
            {
                // A case-insensitive substring test over six fields, skipping null or empty ones.
                // For example, the keyword "138" matches a customer phone of "13800001111", and
                // "ab" matches an order number containing "AB".
                orders = SocketManager.GetSocketOrders(beginTime, endTime)
                    .Where(o => string.IsNullOrEmpty(keyword) || new[] { o.OrderNO, o.daySeq, o.CustomerName, o.CustomerTel, o.CustomerAddress, o.orderSourceSn }
                        .Any(text => !string.IsNullOrEmpty(text) && text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0))
                    .ToList();
            }
            catch (Exception ex)
            {
                // On a failed read the list is emptied rather than left stale. ShowOrders still
                // runs below, so every badge drops to 0 and the message stays visible.
                LoggerFactory.GetLogger().ErrorAsync("读取网络订单出错", ex);
                orders = new List<SocketOrder>();
                ShowMessage(Localize("读取网络订单出错！"));
            }
            ShowOrders();
        }

        /// <summary>The time of a "HH时mm分" box; the default when it holds none.</summary>
        private static TimeSpan ReadTime(MaskedTextBox box, TimeSpan defaultTime)
        {
            // Takes a one- or two-digit hour, any non-digits, then a one- or two-digit minute.
            // "08时30分" gives 08:30, while "25时00分" fails the hour < 24 check and returns the
            // default.
            var match = Regex.Match(box.Text ?? "", @"(\d{1,2})\D+(\d{1,2})");
            int hour, minute;
            if (match.Success && int.TryParse(match.Groups[1].Value, out hour) && int.TryParse(match.Groups[2].Value, out minute) && hour < 24 && minute < 60)
            {
                return new TimeSpan(hour, minute, 0);
            }
            return defaultTime;
        }

        /// <summary>
        /// Lists the orders of the state and platform chosen; each state badge counts the orders of
        /// the platform chosen, each platform badge those of the state chosen.
        /// </summary>
        private void ShowOrders()
        {
            // A null choice matches everything, so these two predicates can always be combined.
            Func<SocketOrder, bool> stateMatch = chosenState == null ? (o => true) : stateFilters[chosenState].Match;
            Func<SocketOrder, bool> sourceMatch = chosenSource == null ? (o => true) : sourceFilters[chosenSource].Match;
            // State badges count within the chosen platform, and platform badges count within the
            // chosen state. For example, with one platform chosen that has 3 orders, 1 of them
            // pending receive, the pending-receive badge shows 1.
            foreach (var filter in stateFilters.Values)
            {
                filter.Count.Text = orders.Count(o => sourceMatch(o) && filter.Match(o)).ToString();
            }
            foreach (var filter in sourceFilters.Values)
            {
                filter.Count.Text = orders.Count(o => stateMatch(o) && filter.Match(o)).ToString();
            }
            // The list shows only orders that pass both the state and the platform filter.
            _ucExtendList.Bind(orders.Where(o => stateMatch(o) && sourceMatch(o)));

            // The batch panel appears only for a chosen state that has batch text: pending
            // receive, pending kitchen or pending cashier.
            var batchOperation = chosenState == null ? null : stateFilters[chosenState].BatchOperation;
            riBatchOper.Text = batchOperation;
            pnlBatchOper.Visible = batchOperation != null;
        }

        private void ShowMessage(string message)
        {
            lblMessage.Text = message;
            // A null or empty message hides the label, which is how DoOrderAction clears an
            // earlier error.
            lblMessage.Visible = !string.IsNullOrEmpty(message);
        }

        private void Mark(IEnumerable<PosBar.RepeaterItem> items, PosBar.RepeaterItem chosen)
        {
            foreach (var item in items)
            {
                // The chosen item takes its border color as its background, and every other item
                // gets back its captured color. BaseColor is set to the same value as BackColor.
                item.BackColor = item == chosen ? item.BorderColor : itemColors[item];
                item.BaseColor = item.BackColor;
            }
        }
        #endregion

        #region 搜索
        private void sbSearch_Click(object sender, EventArgs e)
        {
            LoadOrders();
        }

        private void wtxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Suppressing the key stops the Enter press from reaching the box after the reload
                // has started.
                e.SuppressKeyPress = true;
                LoadOrders();
            }
        }

        private void wtxtSearch_Click(object sender, EventArgs e)
        {
            wtxtSearch.SelectAll();
        }

        /// <summary>
        /// Selecting all on mouse down lets a touch replace the whole time at once.
        /// </summary>
        private void mtxtInput_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as MaskedTextBox)?.SelectAll();
        }
        #endregion

        #region 状态
        private void SelectState(PosBar.RepeaterItem state)
        {
            // Unchecking the all-states button does not loop back here, because its handler acts
            // only when it becomes checked.
            chosenState = state;
            if (state != null)
            {
                rbtnState.Checked = false;
            }
            Mark(stateFilters.Keys, state);
            ShowOrders();
        }

        private void riPendReceive_Click(object sender, EventArgs e) { SelectState(riPendReceive); }

        private void riPendKitchen_Click(object sender, EventArgs e) { SelectState(riPendKitchen); }

        private void riPendDispatching_Click(object sender, EventArgs e) { SelectState(riPendDispatching); }

        private void riPendCashier_Click(object sender, EventArgs e) { SelectState(riPendCashier); }

        private void riCompleteOrder_Click(object sender, EventArgs e) { SelectState(riCompleteOrder); }

        private void riCancelOrder_Click(object sender, EventArgs e) { SelectState(riCancelOrder); }

        private void riState_Click(object sender, EventArgs e)
        {
            // Checking the button drives rbtnState_CheckedChanged, which selects all states.
            rbtnState.Checked = true;
        }

        private void rbtnState_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnState.Checked)
            {
                // SelectState(null) marks no item and clears the batch panel.
                SelectState(null);
            }
        }
        #endregion

        #region 平台
        private void SelectSource(PosBar.RepeaterItem source)
        {
            chosenSource = source;
            if (source != null)
            {
                // Same pattern as SelectState: a concrete platform unchecks the all-platforms
                // button.
                rbtnSource.Checked = false;
            }
            Mark(sourceFilters.Keys, source);
            ShowOrders();
        }

        private void riMeiTuan_Click(object sender, EventArgs e) { SelectSource(riMeiTuan); }

        private void riEle_Click(object sender, EventArgs e) { SelectSource(riEle); }

        private void riBaidu_Click(object sender, EventArgs e) { SelectSource(riBaidu); }

        private void riEleBe_Click(object sender, EventArgs e) { SelectSource(riEleBe); }

        private void riKouBei_Click(object sender, EventArgs e) { SelectSource(riKouBei); }

        private void riObbeVan_Click(object sender, EventArgs e) { SelectSource(riObbeVan); }

        private void riJD_Click(object sender, EventArgs e) { SelectSource(riJD); }

        private void riObbeVanXSD_Click(object sender, EventArgs e) { SelectSource(riObbeVanXSD); }

        private void riSelfRun_Click(object sender, EventArgs e) { SelectSource(riSelfRun); }

        private void riSource_Click(object sender, EventArgs e)
        {
            // Checking the button drives rbtnSource_CheckedChanged, which selects all platforms.
            rbtnSource.Checked = true;
        }

        private void rbtnSource_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnSource.Checked)
            {
                SelectSource(null);
            }
        }
        #endregion

        #region 操作
        private void tReturn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void riHelp_Click(object sender, EventArgs e)
        {
            // Hands off through the module event rather than opening a window here.
            WebOrderModuleEvent.Current.RaiseEvent(new WebOrderModuleArgs(WebOrderEventAction.OpenPlatformSetting));
        }

        /// <summary>售后: the orders whose refund is applied for (whatever their day), under all states and platforms.</summary>
        private void AfterSale_Click(object sender, EventArgs e)
        {
            // A null answer counts as no orders. Each number is reread from the stored orders, and
            // those that are missing or have an empty number are dropped. The after-sale list
            // stays until the next LoadOrders, including the timer's, replaces it.
            orders = (productOrderRepository.GetApplyRefundOrderNos() ?? Enumerable.Empty<string>())
                .Select(SocketManager.GetSocketOrderByOrderNo).Where(o => o != null && !string.IsNullOrEmpty(o.OrderNO)).ToList();
            // Setting both all buttons clears a chosen state or platform through their handlers.
            // The explicit SelectState(null) still rebinds when both buttons were already checked
            // and no handler fired.
            rbtnState.Checked = true;
            rbtnSource.Checked = true;
            SelectState(null);
        }

        /// <summary>The batch operation of the state chosen, on every order it lists.</summary>
        private void riBatchOper_Click(object sender, EventArgs e)
        {
            // Only states with batch text get here. The guard covers a click while the chosen
            // state offers none.
            if (chosenState == null || stateFilters[chosenState].BatchOperation == null)
            {
                return;
            }
            // Pending receive maps to Receive and pending kitchen to Kitchen. Every other state
            // passing the guard is pending cashier, so it maps to Cashier.
            var action = chosenState == riPendReceive ? ucExtendList.Receive : chosenState == riPendKitchen ? ucExtendList.Kitchen : ucExtendList.Cashier;
            // The copy makes the loop walk a fixed set of orders, even if an action reloads the
            // list. Each order's error is caught inside DoOrderAction, so one failure does not
            // stop the rest.
            foreach (var order in _ucExtendList.Orders.ToList())
            {
                DoOrderAction(order, action);
            }
            // Reloads once after the whole batch, so badges and the list reflect every action.
            LoadOrders();
        }

        private void OnOrderAction(SocketOrder order, string action)
        {
            DoOrderAction(order, action);
            // The reload is skipped when the form was disposed, or its DialogResult was set to
            // Retry, while the action ran.
            if (!IsDisposed && DialogResult != DialogResult.Retry)
            {
                LoadOrders();
            }
        }

        /// <summary>An action of the order list on the order (as posDB holds it, with its items and payments).</summary>
        private void DoOrderAction(SocketOrder order, string action)
        {
            // Acts on the stored copy, with its items and payments. When the lookup finds nothing
            // usable, the list's own order is used instead.
            var kept = SocketManager.GetSocketOrderByOrderNo(order.OrderNO);
            if (kept != null && !string.IsNullOrEmpty(kept.OrderNO))
            {
                order = kept;
            }
            // Clears any earlier error before this action, so a message shown afterwards belongs
            // to it.
            ShowMessage(null);
            try
            {
                // An action string matching no case does nothing and shows no message.
                switch (action)
                {
                    case ucExtendList.Receive:
                        SocketManager.WinProductOrder.ExecWork(order, "receive");
                        break;
                    case ucExtendList.Kitchen:
                        // IsKitchen == 1 is passed as the second argument.
                        kitchenPrinter(order, order.IsKitchen == 1);
                        break;
                    case ucExtendList.Cashier:
                        // The order info is fetched first, so both checkout paths work from the
                        // same answer.
                        var socketOrderInfo = SocketManager.GetSocketOrderInfo(SecurityContext.Account, order.OrderNO);
                        // Orders that IsPrePayment accepts go to execCashier; all others go to
                        // gotoCashier.
                        if (IsPrePayment(order))
                        {
                            execCashier(order, socketOrderInfo);
                        }
                        else
                        {
                            gotoCashier(order, socketOrderInfo);
                        }
                        break;
                    case ucExtendList.HangOrder:
                        fromPreToHangOrder(order);
                        break;
                    case ucExtendList.PrintShip:
                        SocketManager.PrintShipOrder(order, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs the order number and action, then shows the exception text in lblMessage
                // instead of rethrowing.
                LoggerFactory.GetLogger().ErrorAsync("网单操作出错：" + order.OrderNO + " " + action, ex);
                ShowMessage(ex.Message);
            }
        }

        /// <summary>Paid online already (pay type 2, pay infos or a pay method): the checkout books it without the cashier.</summary>
        private static bool IsPrePayment(SocketOrder order)
        {
            // Any one of the three signals is enough. For example, PayType 1 with a non-empty
            // PaymentMethod still counts as prepaid.
            return order.PayType == 2 || (order.OrderPayinfos != null && order.OrderPayinfos.Count > 0) || !string.IsNullOrEmpty(order.PaymentMethod);
        }

        /// <summary>
        /// The order's sale ticket (TicketBuilderForProductOrder, from the order and the order info
        /// the service answered) saved with its payments and lines: the ticket, or none when it
        /// could not be built or saved.
        /// </summary>
        private List<Ticket> addTicket(SocketOrder order, QueryProductOrderInfo socketOrderInfo, IEnumerable<TicketPayment> localPayments)
        {
            var builder = new TicketBuilderForProductOrder();
            string msg;
            // A failed build is logged with the builder's message and yields an empty list rather
            // than null.
            if (!builder.Build(order, socketOrderInfo, localPayments, out msg))
            {
                LoggerFactory.GetLogger().Info("网单收银生成小票失败：" + order.OrderNO + " " + msg);
                return new List<Ticket>();
            }
            // A failed save also yields an empty list, so the result holds one ticket only when
            // both building and saving succeeded.
            if (!TicketManager.AddTicketAndUpdateStock(builder.Ticket, builder.TicketPayments.ToList(), builder.TicketItems.ToList(), null, null, false, false))
            {
                return new List<Ticket>();
            }
            return new List<Ticket> { builder.Ticket };
        }

        /// <summary>The checkout of the order ended: the orders and counts are read again.</summary>
        private void endCashier()
        {
            LoadOrders();
        }

        /// <summary>
        /// The service refused the checkout: a state it answers (e.g. 3, voided) is kept as the
        /// order's, and the list is read again.
        /// </summary>
        private void checkFail(SocketOrder order, string state)
        {
            int serverState;
            // A non-numeric answer, or one equal to the current state, changes nothing. For
            // example, "3" against a State of 1 sets 3 both in memory and in the stored order.
            if (int.TryParse(state, out serverState) && serverState != order.State)
            {
                order.State = serverState;
                SocketManager.ModifySocketOrderState(order.OrderNO, serverState);
            }
            // LoadOrders updates controls, so it is run through the list's SyncInvoke rather than
            // called directly.
            _ucExtendList.SyncInvoke(() => LoadOrders());
        }
        #endregion
    }
}
