using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// The rest of the Chinese-food take-order tables (the reload is in ucChineseFoodTakeOrderTable.cs):
    /// the count labels of the states (all, empty, opened, ordered, to be cleared), the table grid of the
    /// area (rRestaurantTable, paged by btnTablePrev/Next) filtered by SearchState, and the state keys.
    /// A table's state comes from the held orders on it: none (empty), held orders without items (opened),
    /// held orders with items (ordered), all of them paid up (PayFlag 1: to be cleared).
    /// </summary>
    public partial class ucChineseFoodTakeOrderTable
    {
        /// <summary>The state filters of SearchState.</summary>
        public const int StateAll = 0, StateEmpty = 1, StateOpen = 2, StateOrder = 3, StateClear = 4;

        private PosBar.RepeaterItem riAllCount;
        private PosBar.RepeaterItem riEmptyCount;
        private PosBar.RepeaterItem riOpenTableCount;
        private PosBar.RepeaterItem riOrderTableCount;
        private PosBar.RepeaterItem riClearTableCount;
        private PosBar.PanelX pnlStates;
        private PosBar.Repeater rRestaurantTable;
        private PosBar.PanelX pnlTablePage;
        private PosBar.PushButton btnTablePrev;
        private PosBar.PushButton btnTableNext;

        private readonly InvokeHelper _ih = new InvokeHelper();
        private readonly object syncstate = new object();
        private readonly RepeaterPager<RestaurantTable> tables;
        private List<RestaurantTable> _restaurantTables = new List<RestaurantTable>();
        private Dictionary<long, List<HangOrder>> _dicHangOrdersForArea = new Dictionary<long, List<HangOrder>>();
        private int currTablePageIdx = 1;
        private string searchKey;

        public ucChineseFoodTakeOrderTable()
        {
            InitializeComponent();
            tables = new RepeaterPager<RestaurantTable>(rRestaurantTable, pnlTablePage, 20, TableText);
            tables.SelectedChanged += t => TableSelected?.Invoke(t, HangOrdersOf(t));
        }

        /// <summary>The state shown in the grid (StateAll ... StateClear).</summary>
        public int SearchState { get; set; }

        /// <summary>The area shown (0: all tables).</summary>
        public long AreaUId { get; private set; }

        /// <summary>Only the tables without held orders are kept when no search key is given.</summary>
        public bool IsFilterActive { get; set; }

        /// <summary>The tables loaded (after the filter), on each reload.</summary>
        public event Action<List<RestaurantTable>> TableChanged;

        /// <summary>A table was picked: the table and its held orders (empty for an empty table).</summary>
        public event Action<RestaurantTable, List<HangOrder>> TableSelected;

        /// <summary>Shows the tables of the area from the first page.</summary>
        public void LoadArea(long areaUId)
        {
            AreaUId = areaUId;
            ReloadData(areaUId, true);
        }

        /// <summary>Searches the tables of the area by name (empty key: all).</summary>
        public void Search(string key)
        {
            searchKey = string.IsNullOrWhiteSpace(key) ? null : key.Trim();
            ReloadData(AreaUId, true);
        }

        /// <summary>Reads the tables and their held orders again, keeping the page.</summary>
        public void RefreshTables()
        {
            ReloadData(AreaUId, false, true);
        }

        private List<HangOrder> HangOrdersOf(RestaurantTable table)
        {
            List<HangOrder> orders;
            return table != null && _dicHangOrdersForArea != null && _dicHangOrdersForArea.TryGetValue(table.UId, out orders) && orders != null
                ? orders
                : new List<HangOrder>();
        }

        private List<RestaurantTable> EmptyTable(List<RestaurantTable> list)
        {
            return list?.Where(t => HangOrdersOf(t).Count == 0).ToList();
        }

        private List<RestaurantTable> OpenTable(List<RestaurantTable> list)
        {
            return list?.Where(t => { var o = HangOrdersOf(t); return o.Count > 0 && o.All(h => h.ProductQty == 0) && !o.All(h => h.PayFlag == 1); }).ToList();
        }

        private List<RestaurantTable> OrderTable(List<RestaurantTable> list)
        {
            return list?.Where(t => { var o = HangOrdersOf(t); return o.Any(h => h.ProductQty != 0) && !o.All(h => h.PayFlag == 1); }).ToList();
        }

        private List<RestaurantTable> ClearTable(List<RestaurantTable> list)
        {
            return list?.Where(t => { var o = HangOrdersOf(t); return o.Count > 0 && o.All(h => h.PayFlag == 1); }).ToList();
        }

        /// <summary>Shows the tables loaded of the state in the grid, on page currTablePageIdx.</summary>
        private void PopulateTable(long areaUId, int searchState)
        {
            List<RestaurantTable> shown;
            switch (searchState)
            {
                case StateEmpty: shown = EmptyTable(_restaurantTables); break;
                case StateOpen: shown = OpenTable(_restaurantTables); break;
                case StateOrder: shown = OrderTable(_restaurantTables); break;
                case StateClear: shown = ClearTable(_restaurantTables); break;
                default: shown = _restaurantTables; break;
            }
            tables.SetItems(shown ?? new List<RestaurantTable>(), false);
            for (int i = 1; i < currTablePageIdx && i < tables.PageCount; i++)
            {
                tables.Next();
            }
        }

        private string TableText(RestaurantTable table)
        {
            var text = string.IsNullOrEmpty(table.Name) ? table.Number : table.Name;
            var orders = HangOrdersOf(table);
            if (orders.Count > 0)
            {
                text += "  " + orders.Sum(o => o.TotalAmount).ToString("0.00") + "  " + orders.Sum(o => o.PeopleQty) + "人".Localize();
            }
            return text;
        }

        private void State_Click(object sender, EventArgs e)
        {
            SearchState = (int)((Control)sender).Tag;
            currTablePageIdx = 1;
            lock (syncstate)
            {
                PopulateTable(AreaUId, SearchState);
            }
        }

        private void btnTablePrev_Click(object sender, EventArgs e)
        {
            tables.Prev();
            currTablePageIdx = tables.PageIndex + 1;
        }

        private void btnTableNext_Click(object sender, EventArgs e)
        {
            tables.Next();
            currTablePageIdx = tables.PageIndex + 1;
        }

        private PosBar.RepeaterItem StateItem(string caption, int state)
        {
            var item = new PosBar.RepeaterItem { Dock = DockStyle.Left, Width = 110, Tag = state, Text = "0" };
            item.Controls.Add(new Label { Text = caption.Localize(), Dock = DockStyle.Top, Height = 20, Tag = state });
            item.Click += State_Click;
            item.Controls[0].Click += State_Click;
            return item;
        }

        private void InitializeComponent()
        {
            this.riAllCount = StateItem("全部", StateAll);
            this.riEmptyCount = StateItem("空桌", StateEmpty);
            this.riOpenTableCount = StateItem("已开台", StateOpen);
            this.riOrderTableCount = StateItem("已下单", StateOrder);
            this.riClearTableCount = StateItem("待清台", StateClear);
            this.pnlStates = new PosBar.PanelX { Dock = DockStyle.Top, Height = 50 };
            this.rRestaurantTable = new PosBar.Repeater { Dock = DockStyle.Fill };
            this.pnlTablePage = new PosBar.PanelX { Dock = DockStyle.Fill };
            this.btnTablePrev = new PosBar.PushButton { Dock = DockStyle.Left, Width = 80, Text = "上一页".Localize() };
            this.btnTableNext = new PosBar.PushButton { Dock = DockStyle.Right, Width = 80, Text = "下一页".Localize() };
            var pager = new PosBar.PanelX { Dock = DockStyle.Bottom, Height = 40 };
            this.SuspendLayout();
            this.pnlStates.Controls.Add(this.riClearTableCount);
            this.pnlStates.Controls.Add(this.riOrderTableCount);
            this.pnlStates.Controls.Add(this.riOpenTableCount);
            this.pnlStates.Controls.Add(this.riEmptyCount);
            this.pnlStates.Controls.Add(this.riAllCount);
            pager.Controls.Add(this.pnlTablePage);
            pager.Controls.Add(this.btnTablePrev);
            pager.Controls.Add(this.btnTableNext);
            this.btnTablePrev.Click += btnTablePrev_Click;
            this.btnTableNext.Click += btnTableNext_Click;
            this.Controls.Add(this.rRestaurantTable);
            this.Controls.Add(pager);
            this.Controls.Add(this.pnlStates);
            this.Name = "ucChineseFoodTakeOrderTable";
            this.Size = new System.Drawing.Size(800, 600);
            this.ResumeLayout(false);
        }
    }
}
