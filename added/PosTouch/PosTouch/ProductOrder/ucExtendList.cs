using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ProductOrder
{
    /// <summary>
    /// The order list of the web-order window (frmProductOrder._ucExtendList): one row per web
    /// order (day number, order number, platform, state, time, amount, customer), the items of the
    /// order chosen below it, and the actions on that order (接单, 通知厨房, 收银, 转挂单, 打印配送单),
    /// which the window carries out (ActionClicked).
    /// </summary>
    public class ucExtendList : UserControl
    {
        public const string Receive = "接单";
        public const string Kitchen = "通知厨房";
        public const string Cashier = "收银";
        public const string HangOrder = "转挂单";
        public const string PrintShip = "打印配送单";

        private readonly ListView lvOrders;
        private readonly Label lblItems;
        private readonly Dictionary<string, Button> actions = new Dictionary<string, Button>();
        private List<SocketOrder> orders = new List<SocketOrder>();

        public ucExtendList()
        {
            lvOrders = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Dock = DockStyle.Fill };
            foreach (var column in new[] { "序号", "单号", "平台", "状态", "下单时间", "金额", "顾客" })
            {
                lvOrders.Columns.Add(column.Localize(), 100);
            }
            lvOrders.SelectedIndexChanged += (sender, e) => ShowSelected();

            lblItems = new Label { Dock = DockStyle.Bottom, Height = 120, Padding = new Padding(10) };
            var pnlActions = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 56, Padding = new Padding(6) };
            foreach (var action in new[] { Receive, Kitchen, Cashier, HangOrder, PrintShip })
            {
                var button = new Button { Text = action.Localize(), Size = new Size(120, 40), Enabled = false, Tag = action };
                button.Click += (sender, e) =>
                {
                    var order = SelectedOrder;
                    if (order != null)
                    {
                        ActionClicked?.Invoke(order, (string)((Control)sender).Tag);
                    }
                };
                actions[action] = button;
                pnlActions.Controls.Add(button);
            }
            Controls.Add(lvOrders);
            Controls.Add(lblItems);
            Controls.Add(pnlActions);
        }

        /// <summary>An action button was clicked for the order chosen.</summary>
        public event Action<SocketOrder, string> ActionClicked;

        /// <summary>The state shown for an order.</summary>
        public Func<SocketOrder, string> StateText { get; set; }

        /// <summary>The orders listed.</summary>
        public IList<SocketOrder> Orders
        {
            get { return orders.AsReadOnly(); }
        }

        /// <summary>The order chosen in the list (none: no row chosen).</summary>
        public SocketOrder SelectedOrder
        {
            get { return lvOrders.SelectedIndices.Count == 0 ? null : orders[lvOrders.SelectedIndices[0]]; }
            set
            {
                lvOrders.SelectedIndices.Clear();
                var index = value == null ? -1 : orders.FindIndex(o => o.OrderNO == value.OrderNO);
                if (index >= 0)
                {
                    lvOrders.SelectedIndices.Add(index);
                }
                ShowSelected();
            }
        }

        /// <summary>Lists the orders; the order chosen before stays chosen when it is still listed.</summary>
        public void Bind(IEnumerable<SocketOrder> data)
        {
            var selected = SelectedOrder;
            orders = data?.ToList() ?? new List<SocketOrder>();
            var services = ObjectsContainer.GetObject<IProductOrderServices>(true);
            lvOrders.BeginUpdate();
            lvOrders.Items.Clear();
            foreach (var order in orders)
            {
                var platform = services?.GetOrderPlatform(order);
                lvOrders.Items.Add(new ListViewItem(new[]
                {
                    order.daySeq ?? "",
                    order.OrderNO ?? "",
                    string.IsNullOrEmpty(platform) ? "自营".Localize() : platform,
                    StateText?.Invoke(order) ?? order.State.ToString(),
                    order.Datetime.ToString("MM-dd HH:mm"),
                    order.TotalAmount.ToString("0.00"),
                    string.Join(" ", new[] { order.CustomerName, order.CustomerTel }.Where(o => !string.IsNullOrEmpty(o))),
                }));
            }
            lvOrders.EndUpdate();
            SelectedOrder = selected;
        }

        /// <summary>Runs the action on the list's thread.</summary>
        public void SyncInvoke(Action action)
        {
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>The chosen order's items and the actions open to it (接单 only while it waits to be received; none once complete or voided).</summary>
        private void ShowSelected()
        {
            var order = SelectedOrder;
            var open = order != null && order.State != ProductOrderStateConstants.OrderComplated && order.State != ProductOrderStateConstants.OrderDeleted;
            foreach (var action in actions)
            {
                action.Value.Enabled = open && (action.Key != Receive || order.State == SocketOrderState.RECEIVE);
            }
            lblItems.Text = order == null ? "" : string.Join(Environment.NewLine, SocketOrderItemManager.GetSocketOrderItemByOrderId(order.Id)
                .Select(o => string.Format("{0} x{1:0.##}  {2:0.00}", o.ProductName, o.ProductQuantity ?? 1, o.TotalAmount ?? o.ProductTotalAmount)));
        }
    }
}
