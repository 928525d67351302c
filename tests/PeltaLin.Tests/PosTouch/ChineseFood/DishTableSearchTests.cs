using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// The search under the table screens' dish search (DishTableSearchViewModel's default search: the mapped
    /// IPendingOrderRepository over the till's posDB; the window itself is WPF): a dish lists the tables whose open
    /// held orders hold it, with its quantity summed over batches; an area narrows the list; finished orders and
    /// deleted table states are not listed.
    /// </summary>
    [Collection("Domain database")]
    public class DishTableSearchTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cf-dish-" + Guid.NewGuid().ToString("N"));

        public DishTableSearchTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db")); // the till's start maps the table repositories
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO restaurantArea(uId, name) VALUES(1, '大厅'), (2, '包间')");
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, restaurantAreaUId, name, enable, tableType) VALUES(11, 1, 'A1', 1, 0), (12, 1, 'A2', 1, 0), (13, 1, 'A3', 1, 0), (21, 2, 'V1', 1, 0)");
                // A1 and V1 ordered, A2's status deleted, A3 ordered but its order finished
                connection.ExecuteNonQuery("INSERT INTO tableStatus(uid, groupUid, tableUid, status, pendingOrderUid, createdDateTime) VALUES(101, 101, 11, 2, 501, '2024-05-01 18:00:00'), (102, 102, 12, 8, 502, '2024-05-01 17:00:00'), (103, 103, 13, 2, 503, '2024-05-01 16:00:00'), (201, 201, 21, 2, 601, '2024-05-01 18:30:00')");
                connection.ExecuteNonQuery("INSERT INTO pendingOrder(uid, tableStatusUid, state) VALUES(501, 101, 0), (502, 102, 0), (503, 103, 4), (601, 201, 8)");
                // the dish 9001 twice on A1 (two batches), once on every other table; V1 also holds 9002
                connection.ExecuteNonQuery("INSERT INTO pendingOrderItem(uid, pendingOrderUid, productUid, productName, quantity) VALUES(1, 501, 9001, '宫保鸡丁', 1), (2, 501, 9001, '宫保鸡丁', 2), (3, 502, 9001, '宫保鸡丁', 1), (4, 503, 9001, '宫保鸡丁', 1), (5, 601, 9001, '宫保鸡丁', 1), (6, 601, 9002, '米饭', 4)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void A_dish_lists_the_open_tables_holding_it_and_an_area_narrows_the_list()
        {
            var repository = ObjectsContainer.GetObject<IPendingOrderRepository>();

            var hits = repository.GetProductTableSearchResults(9001, null).ToList();
            Assert.Equal(new[] { "A1", "V1" }, hits.Select(o => o.TableName));
            Assert.Equal(3m, hits[0].Quantity);
            Assert.Equal("大厅", hits[0].AreaName);
            Assert.Equal(101, hits[0].TableStatusUid);

            Assert.Equal(new[] { "V1" }, repository.GetProductTableSearchResults(9001, 2).Select(o => o.TableName));
            Assert.Empty(repository.GetProductTableSearchResults(9003, null));
        }
    }
}
