/*
 * Tests the restaurant order screen against a fresh posDB file in its own temporary directory. The
 * constructor maps the domain onto that file and seeds one area, one table, a table status that
 * holds order 501 and that order's two dishes. ReadHeldOrder fetches those rows through the
 * repositories InstanceFactory hands out. The first test builds screen rows from the held order
 * with the static row builder. The second puts the order into a view model made without its
 * constructor and applies a meal standard edit. Dispose closes connections and clears the SQLite
 * pools before it deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFoodOrder
{
    using global::PosTouch.ViewModels.ChineseFoodPage;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;

    /// <summary>
    /// The restaurant order screen (ChineseFoodOrderViewModel) over the till's posDB as the program's start maps it:
    /// the table's status, held order, table and area read as OrderWindowManager reads them before it makes the
    /// order window (WPF, not made here). The view model is a WPF Bindable (its constructor and its change notices
    /// need WPF), so the rows its InitData shows are built by its row builder, and the meal standard edit of its
    /// part file runs on a view model made without its constructor.
    /// </summary>
    [Collection("Domain database")]
    public class OrderScreenTests : IDisposable
    {
        /// <summary>
        /// A fresh Guid per instance gives every test its own database file, because xUnit makes a
        /// new instance of the class for each fact.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cf-order-" + Guid.NewGuid().ToString("N"));

        public OrderScreenTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // The inserts below expect the product, table and order tables to exist in the file at
            // this path, and they resolve the file through the same directory, so this call must
            // come first.
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Prices are chosen so the held order adds up: 2 × 19 = 38 for the dish and 2 × 3
                // = 6 for the rice, 44 in all, the totalAmount stored on pendingOrder 501.
                connection.ExecuteNonQuery("INSERT INTO product(uId, name, sellPrice, enable) VALUES(9001, '宫保鸡丁', 19, 1), (9002, '米饭', 3, 1)");
                connection.ExecuteNonQuery("INSERT INTO restaurantArea(uId, name) VALUES(1, '大厅')");
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, restaurantAreaUId, name, enable, tableType) VALUES(11, 1, 'A1', 1, 0)");
                // Status 2 with pendingOrderUid 501 marks table 11 of region 1 as holding that
                // order, and uid 101 is the key ReadHeldOrder starts from.
                connection.ExecuteNonQuery("INSERT INTO tableStatus(uid, groupUid, regionUid, tableUid, status, pendingOrderUid, peopleCount, createdDateTime) VALUES(101, 101, 1, 11, 2, 501, 2, '2024-05-01 18:00:00')");
                connection.ExecuteNonQuery("INSERT INTO pendingOrder(uid, tableStatusUid, tableUid, regionUid, state, totalAmount, quantity, remark) VALUES(501, 101, 11, 1, 0, 44, 4, '少辣')");
                connection.ExecuteNonQuery("INSERT INTO pendingOrderItem(uid, pendingOrderUid, productUid, productName, quantity, sellPrice, systemPrice, promotionalPrice, subTotal) VALUES(1, 501, 9001, '宫保鸡丁', 2, 19, 19, 19, 38), (2, 501, 9002, '米饭', 2, 3, 3, 3, 6)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite handles can keep the file open after the connections close, so the
            // pools are cleared before the delete, and an IOException from a file still held only
            // leaves the directory behind.
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>The table's status and held order as OrderWindowManager.ShowOrderDetailWindow reads them.</summary>
        private static PendingOrderExtend ReadHeldOrder(long tableStatusUid, out string tableInfo)
        {
            // The status row is read first because its Uid, TableUid and RegionUid key the other
            // three lookups, and tableInfo joins the area and table names with one space.
            var status = InstanceFactory.Current.GetInstance<ITableStatusRepository>().GetTableStatusByUid(tableStatusUid);
            var pendingOrder = InstanceFactory.Current.GetInstance<IPendingOrderRepository>().GetPendinOrderByTableStatusUid(status.Uid);
            var restTable = InstanceFactory.Current.GetInstance<IRestaurantTableRepository>().GetRestaurantTableByUId(status.TableUid);
            var restArea = InstanceFactory.Current.GetInstance<IRestaurantAreaRepsoitory>().GetByUid(status.RegionUid);
            tableInfo = restArea.Name + " " + restTable.Name;
            return pendingOrder;
        }

        [Fact]
        public void A_table_with_a_held_order_of_two_dishes_shows_both_lines_and_their_total()
        {
            string tableInfo;
            var pendingOrder = ReadHeldOrder(101, out tableInfo);

            // BuildOrderItems is static, so the rows are built without the view model's WPF
            // constructor.
            var lines = ChineseFoodOrderViewModel.BuildOrderItems(pendingOrder);

            Assert.Equal("大厅 A1", tableInfo);
            Assert.Equal(new[] { "宫保鸡丁", "米饭" }, lines.Select(o => o.Name));
            // Lines are numbered from 1 in the order of the held items.
            Assert.Equal(new[] { 1, 2 }, lines.Select(o => o.OrderItemIndex));
            Assert.Equal(new[] { 2m, 2m }, lines.Select(o => o.Quantity));
            Assert.Equal(new[] { 38m, 6m }, lines.Select(o => o.Subtotal));
            // The rows' subtotals, 38 + 6, must add up to the total stored on the order, 44.
            Assert.Equal(pendingOrder.Order.TotalAmount, lines.Sum(o => o.Subtotal));
            Assert.Equal(44m, pendingOrder.Order.TotalAmount);
        }

        [Fact]
        public void A_meal_standard_amount_edit_changes_only_the_standard_of_its_batch()
        {
            string tableInfo;
            var pendingOrder = ReadHeldOrder(101, out tableInfo);
            // GetUninitializedObject runs no constructor, so every field keeps its default, and
            // the only one the edit needs is set by reflection on the next line.
            var screen = (ChineseFoodOrderViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ChineseFoodOrderViewModel));
            typeof(ChineseFoodOrderViewModel).GetField("currentPendingOrderExtend", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(screen, pendingOrder);
            var items = pendingOrder.Items.ToList();
            // The held items keep their standard package as JSON text: the first belongs to batch
            // 7 at 200 and the second to batch 8 at 100.
            items[0].StandardPackage = JsonHelper.ToJson(new TicketItemStandardPackage { GroupBatchUId = 7, Name = "四人餐", Price = 200, Qty = 1 });
            items[1].StandardPackage = JsonHelper.ToJson(new TicketItemStandardPackage { GroupBatchUId = 8, Name = "双人餐", Price = 100, Qty = 1 });
            var ticket = new V_Ticket
            {
                Items = new List<V_TicketItem>
                {
                    new V_TicketItem { StandardPackage = new TicketItemStandardPackage { GroupBatchUId = 7, Price = 200 } },
                    new V_TicketItem { StandardPackage = new TicketItemStandardPackage { GroupBatchUId = 8, Price = 100 } },
                    new V_TicketItem()
                }
            };

            // Only batch 7 is changed to 288: its ticket item and the JSON of its held item both
            // take the new price, batch 8 keeps 100, and the third ticket item, which has no
            // package, is passed over.
            screen.ApplyMealStandardAmount(ticket, 7, 288m);

            Assert.Equal(new[] { 288m, 100m }, ticket.Items.Take(2).Select(o => o.StandardPackage.Price));
            var packages = items.Select(o => JsonHelper.ToObject<TicketItemStandardPackage>(o.StandardPackage)).ToList();
            Assert.Equal(new[] { 288m, 100m }, packages.Select(o => o.Price));
            // The JSON package also gets a SellPrice of 288, and its name survives the rewrite.
            Assert.Equal(288m, packages[0].SellPrice);
            Assert.Equal("四人餐", packages[0].Name);
        }
    }
}
