using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// 异常挂单数据 (the branch device settings' list, AbnormalPendingOrderViewModel; the view model itself is
    /// WPF-bound): the open held orders of the till's posDB that lost their table status, newest first, read
    /// through the held-order repository the program maps (the abnormal held-order query).
    /// </summary>
    [Collection("Domain database")]
    public class AbnormalPendingOrderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "abnormal-pending-" + Guid.NewGuid().ToString("N"));

        public AbnormalPendingOrderTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO restaurantArea(uId, name) VALUES(1, '大厅')");
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, name) VALUES(11, 'A1'), (12, 'A2')");
                // 501 has its table status; 502 lost it; 503 lost it but is finished (state 4); 504 lost it and has no table
                connection.ExecuteNonQuery("INSERT INTO pendingOrder(uid, tableStatusUid, rowVersion, state, regionUid, tableUid, peopleCount, totalAmount, createdDateTime) VALUES" +
                    "(501, 101, 7, 1, 1, 11, 2, 30, '2024-05-01 18:00:00')," +
                    "(502, 102, 8, 1, 1, 12, 4, 88.5, '2024-05-01 18:10:00')," +
                    "(503, 103, 9, 4, 1, 12, 1, 10, '2024-05-01 18:20:00')," +
                    "(504, 104, 3, 1, 0, 0, 1, 12, '2024-05-01 18:30:00')");
                connection.ExecuteNonQuery("INSERT INTO tableStatus(uid, pendingOrderUid, rowVersion) VALUES(101, 501, 5)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void The_list_holds_the_open_orders_without_a_table_status_newest_first()
        {
            var orders = InstanceFactory.Current.GetInstance<IPendingOrderRepository>().GetAbnormalPendingOrders().ToList();

            Assert.Equal(new long[] { 504, 502 }, orders.Select(o => o.Uid));
            Assert.Equal("未知桌台", orders[0].AreaTableName);
            var lost = orders[1];
            Assert.Equal("大厅A2", lost.AreaTableName);
            Assert.Equal(AbnormalPendingOrderType.MissingTableStatus, lost.AbnormalType);
            Assert.Equal(8, lost.PendingOrderRowVersion);
            Assert.Equal(0, lost.TableStatusRowVersion);
            Assert.Equal(4, lost.PeopleCount);
            Assert.Equal(88.5m, lost.TotalAmount);
        }
    }
}
