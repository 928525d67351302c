/*
 * Shows the restaurant tables and lets staff take one, move a held order to another table, merge
 * tables, or gather several tables for one checkout. Two pagers are chained: picking an area
 * reloads allTables for it, ShowTables filters that cached list, and picking a table runs
 * TableClicked, whose effect depends on mode. Modes other than Normal collect tables in picked
 * until the mode ends; EndMode always returns to Normal, clears picked and reloads the tables.
 * GetMarkNo asks the hang-order repository whether a table is occupied on every call, including
 * each row render and each filter pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// The tables of the take-order (点单) screen, code half of ucTakeOrderTable.Designer.cs: the areas
    /// (rAreaList, paged by pbtnOrderPrev/Next) and the tables of the area picked (rRestaurantTable, paged
    /// by btnProductPrev/Next), all or only the empty ones (no held order), searched by name or number.
    /// A table picked is taken (TableSelected: its held order's mark, 0 for an empty table). 换桌 moves
    /// the held order of the table picked to the next table picked; 确定并桌 merges the held orders of
    /// the tables picked into the first; 并单收银 collects the occupied tables picked and, confirmed,
    /// puts their marks on GlobalProperty.CURRENTTAKEORDERMARKNOS for one checkout (MergeTicketConfirmed).
    /// </summary>
    public partial class ucTakeOrderTable : UserControl
    {
        private PosBar.PanelX pnlContent;
        private PosBar.PushButton pbtnMergeTicket;
        private PosBar.PanelX pnlProductPage;
        private PosBar.PanelX pnlOrder;
        private PosBar.PanelX pnlOrderPager;
        private PosBar.PanelX pnlOrderPage;
        private PosBar.PushButton pbtnOrderNext;
        private PosBar.PushButton pbtnOrderPrev;
        private PosBar.PanelX panelFilter;
        private PosBar.PushButton btnEmpty;
        private PosBar.PushButton btnAll;
        private PosBar.PanelX areaListSwitchpanel;
        private PosBar.PushButton pushButton1;
        private PosBar.PanelX panelX1;
        private PosBar.Repeater rAreaList;
        private PosBar.PanelX pnlOrderTitle;
        private PosBar.PushButton pbtnClear;
        private PosBar.SearchBar sbSearch;
        private PosBar.WatermakTextBox txtSearch;
        private PosBar.PushButton pbtnSearch;
        private PosBar.Repeater rRestaurantTable;
        private PosBar.PushButton btnProductNext;
        private PosBar.PushButton pbtnChangeTable;
        private PosBar.PushButton btnProductPrev;
        private PosBar.PushButton pbtnMergeTable;
        private PosBar.PanelX pnlMergeTicket;
        private PosBar.PushButton pbtnSureMergeTicket;
        private PosBar.PushButton pbtnCancelMergeTicket;

        private enum TableMode
        {
            Normal,
            ChangeTable,
            MergeTable,
            MergeTicket
        }

        private readonly RepeaterPager<RestaurantArea> areas;
        private readonly RepeaterPager<RestaurantTable> tables;
        /// <summary>
        /// Tables chosen in the current mode, in click order; the first one is the source when
        /// changing a table and the target when merging.
        /// </summary>
        private readonly List<RestaurantTable> picked = new List<RestaurantTable>();
        /// <summary>
        /// Tables of the picked area, read by LoadTables; the search and the empty filter work on
        /// this list without reading again.
        /// </summary>
        private List<RestaurantTable> allTables = new List<RestaurantTable>();
        private bool onlyEmpty;
        private TableMode mode = TableMode.Normal;

        public ucTakeOrderTable()
        {
            InitializeComponent();
            areas = new RepeaterPager<RestaurantArea>(rAreaList, pnlOrderPage, 8, a => a.Name);
            // Areas show eight to a page and tables twenty to a page.
            tables = new RepeaterPager<RestaurantTable>(rRestaurantTable, pnlProductPage, 20, TableText);
            // Picking an area reads that area's tables again.
            areas.SelectedChanged += a => LoadTables();
            tables.SelectedChanged += TableClicked;
        }

        /// <summary>A table was taken: the table and the mark of its held order (0: an empty table).</summary>
        public event Action<RestaurantTable, long> TableSelected;

        /// <summary>The tables of a merged checkout were confirmed (their marks are on CURRENTTAKEORDERMARKNOS).</summary>
        public event EventHandler MergeTicketConfirmed;

        /// <summary>The 列表 key: the owner switches to the list of held orders.</summary>
        public event EventHandler ListSwitchClicked;

        private static IHangOrderRepository HangOrders => ObjectsContainer.GetObject<IHangOrderRepository>(false);

        /// <summary>The mark of the held order on the table, 0 when the table is empty.</summary>
        internal static long GetMarkNo(RestaurantTable table)
        {
            long markNO;
            var repository = HangOrders;
            // The table uid is passed as text; a null table or a missing repository counts as an
            // empty table.
            return table != null && repository != null && repository.IsExistsHangOrderInTable(table.UId.ToString(), out markNO) ? markNO : 0;
        }

        private string TableText(RestaurantTable table)
        {
            // The name is shown, or the number when the name is empty; the same choice becomes
            // ByName in ChangeTable.
            var text = string.IsNullOrEmpty(table.Name) ? table.Number : table.Name;
            if (GetMarkNo(table) > 0)
            {
                text += "  (" + "有单".Localize() + ")";
            }
            if (picked.Contains(table))
            {
                text = "√ " + text;
            }
            return text;
        }

        private void ucTakeOrderTable_Load(object sender, EventArgs e)
        {
            pnlMergeTicket.Visible = false;
            LoadAreas();
        }

        /// <summary>Reads the areas again and shows the tables of the first.</summary>
        public void LoadAreas()
        {
            var repository = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>(false);
            var list = repository?.GetRanges(0)?.ToList() ?? new List<RestaurantArea>();
            areas.SetItems(list);
            // With no areas, the tables of all areas are loaded here; otherwise loading follows
            // the area pick.
            if (list.Count == 0)
            {
                LoadTables();
            }
        }

        /// <summary>The tables of the area picked (all areas when none), filtered by the empty key and the search text.</summary>
        internal void LoadTables()
        {
            var repository = ObjectsContainer.GetObject<IRestaurantTableRepository>(false);
            var area = areas.Selected;
            // Only tables whose Enable is not 0 are kept.
            allTables = (area == null ? repository?.GetRanges() : repository?.GetRanges(0, area.UId))?.Where(t => t.Enable != 0).ToList()
                ?? new List<RestaurantTable>();
            ShowTables();
        }

        internal IReadOnlyList<RestaurantTable> ShownTables => tables.Items;

        private void ShowTables()
        {
            var key = txtSearch.Text?.Trim();
            IEnumerable<RestaurantTable> shown = allTables;
            if (!string.IsNullOrEmpty(key))
            {
                // A substring match on the name or the number, so the key "1" matches A1 and 10.
                shown = shown.Where(t => (t.Name ?? string.Empty).Contains(key) || (t.Number ?? string.Empty).Contains(key));
            }
            if (onlyEmpty)
            {
                // The empty filter asks the repository once for each table.
                shown = shown.Where(t => GetMarkNo(t) == 0);
            }
            tables.SetItems(shown, false);
        }

        private void TableClicked(RestaurantTable table)
        {
            if (table == null)
            {
                return;
            }
            switch (mode)
            {
                case TableMode.Normal:
                    TableSelected?.Invoke(table, GetMarkNo(table));
                    break;
                case TableMode.ChangeTable:
                    // The first click must be an occupied table, the source. The second click is
                    // the target, and the mode ends whatever the move returns.
                    if (picked.Count == 0)
                    {
                        if (GetMarkNo(table) == 0)
                        {
                            AppMessageBox.Show("请选择有单的桌台！".Localize());
                            return;
                        }
                        picked.Add(table);
                        tables.Render();
                        return;
                    }
                    ChangeTable(picked[0], table);
                    EndMode();
                    break;
                default:
                    // A click toggles a table. In merge-ticket mode only occupied tables can be
                    // added, while merge-table mode also accepts empty ones.
                    if (picked.Contains(table))
                    {
                        picked.Remove(table);
                    }
                    else if (mode == TableMode.MergeTable || GetMarkNo(table) > 0)
                    {
                        picked.Add(table);
                    }
                    tables.Render();
                    break;
            }
        }

        /// <summary>Moves the held orders of the table from to the empty table to; false when to is in use.</summary>
        internal bool ChangeTable(RestaurantTable from, RestaurantTable to)
        {
            var repository = HangOrders;
            var markNO = GetMarkNo(from);
            // The move fails when the source has no order, when no repository is found, or when
            // both clicks name the same table.
            if (repository == null || markNO == 0 || from.UId == to.UId)
            {
                return false;
            }
            if (GetMarkNo(to) > 0)
            {
                AppMessageBox.Show("目标桌台已有订单，请使用并桌！".Localize());
                return false;
            }
            return ucTakeOrderList.RewriteOrders(markNO, order =>
            {
                // Uids are written followed by a semicolon.
                order.TableUId = to.UId + ";";
                order.AreaUId = to.RestaurantAreaUId + ";";
                order.ByName = string.IsNullOrEmpty(to.Name) ? to.Number : to.Name;
            });
        }

        /// <summary>Puts the held orders of the other tables picked under the mark of the first one.</summary>
        internal bool MergeTables(IList<RestaurantTable> mergeTables)
        {
            var repository = HangOrders;
            if (repository == null || mergeTables.Count < 2)
            {
                return false;
            }
            // The first table picked must hold an order; its mark receives the others.
            var markNO = GetMarkNo(mergeTables[0]);
            if (markNO == 0)
            {
                AppMessageBox.Show("第一个桌台必须有订单！".Localize());
                return false;
            }
            // Collects the held orders of the other tables, skipping empty tables and those
            // already under the first mark. Marks 5, 0, 7 and 5 keep only the orders of mark 7.
            var uids = mergeTables.Skip(1).Select(GetMarkNo).Where(m => m > 0 && m != markNO)
                .SelectMany(m => repository.GetAllHangOrdersByMarkNO(m)).Select(o => o.UId).ToList();
            // With nothing to move, the result is false and nothing is written.
            return uids.Count > 0 && repository.UpdateMarkNoByHangOrderUids(uids, markNO);
        }

        private void StartMode(TableMode newMode)
        {
            mode = newMode;
            picked.Clear();
            // The confirm and cancel panel is shared by merge-table and merge-ticket modes.
            pnlMergeTicket.Visible = newMode == TableMode.MergeTicket || newMode == TableMode.MergeTable;
            tables.Render();
        }

        private void EndMode()
        {
            mode = TableMode.Normal;
            picked.Clear();
            pnlMergeTicket.Visible = false;
            // Reloads, so the "有单" marks reflect any move or merge.
            LoadTables();
        }

        private void pbtnChangeTable_Click(object sender, EventArgs e)
        {
            if (mode == TableMode.ChangeTable)
            {
                EndMode();
                return;
            }
            StartMode(TableMode.ChangeTable);
        }

        private void pbtnMergeTable_Click(object sender, EventArgs e)
        {
            if (mode != TableMode.MergeTable)
            {
                StartMode(TableMode.MergeTable);
                return;
            }
            // The second click merges the picked tables, and the mode ends whatever the merge
            // returns.
            MergeTables(picked);
            EndMode();
        }

        private void pbtnMergeTicket_Click(object sender, EventArgs e)
        {
            StartMode(TableMode.MergeTicket);
        }

        private void pbtnSureMergeTicket_Click(object sender, EventArgs e)
        {
            // In merge-table mode the shared confirm key runs the merge.
            if (mode == TableMode.MergeTable)
            {
                pbtnMergeTable_Click(sender, e);
                return;
            }
            // Marks of the occupied tables, each once, in click order; the first becomes the
            // current mark.
            var marks = picked.Select(GetMarkNo).Where(m => m > 0).Distinct().ToList();
            if (marks.Count == 0)
            {
                AppMessageBox.Show("请选择有单的桌台！".Localize());
                return;
            }
            GlobalProperty.CURRENTTAKEORDERMARKNOS = marks;
            GlobalProperty.CURRENTTAKEORDERMARKNO = marks[0];
            EndMode();
            MergeTicketConfirmed?.Invoke(this, EventArgs.Empty);
        }

        private void pbtnCancelMergeTicket_Click(object sender, EventArgs e)
        {
            EndMode();
        }

        private void btnAll_Click(object sender, EventArgs e)
        {
            onlyEmpty = false;
            ShowTables();
        }

        private void btnEmpty_Click(object sender, EventArgs e)
        {
            onlyEmpty = true;
            ShowTables();
        }

        private void pushButton1_Click(object sender, EventArgs e)
        {
            ListSwitchClicked?.Invoke(this, EventArgs.Empty);
        }

        private void pbtnClear_Click(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged when it was not already empty, and that handler
            // shows the tables again.
            txtSearch.Text = string.Empty;
        }

        private void pbtnSearch_Click(object sender, EventArgs e)
        {
            ShowTables();
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            ShowTables();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                ShowTables();
            }
        }

        private void pbtnOrderPrev_Click(object sender, EventArgs e)
        {
            areas.Prev();
        }

        private void pbtnOrderNext_Click(object sender, EventArgs e)
        {
            areas.Next();
        }

        private void btnProductPrev_Click(object sender, EventArgs e)
        {
            tables.Prev();
        }

        private void btnProductNext_Click(object sender, EventArgs e)
        {
            tables.Next();
        }

        private void ucTakeOrderTable_Resize(object sender, EventArgs e)
        {
            // The pagers are assigned only after InitializeComponent, so a Resize raised before
            // that finds them null.
            areas?.Render();
            tables?.Render();
        }
    }
}
