using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// The remark options the stocktaking module offers when a count is submitted, read as its
    /// StockflowRemarksOptionViewModel reads them (the view model itself is a WPF Bindable) from the till's posDB
    /// through the repository PosTouch's start maps: only the enabled options of the stocktaking's stock-flow type (16).
    /// </summary>
    [Collection("Domain database")]
    public class StocktakingRemarkOptionsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "taking-remarks-" + Guid.NewGuid().ToString("N"));

        public StocktakingRemarkOptionsTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO stockflowremarksoption(uid, userId, content, enable, stockFlowType, datetime) VALUES(1, 7, '盘盈入库', 1, 16, '2024-05-01 09:00:00'), (2, 7, '旧备注', 0, 16, '2024-05-01 09:00:00'), (3, 7, '采购入库', 1, 1, '2024-05-01 09:00:00')");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void The_count_remark_offers_the_enabled_options_of_the_stocktaking_flow_type()
        {
            var options = ObjectsContainer.GetObject<IStockflowRemarksOptionRepository>(false).GetStockflowRemarksOptionList(16);

            var option = Assert.Single(options);
            Assert.Equal("盘盈入库", option.content);
            Assert.Equal(1L, option.uid);
            Assert.Equal(7, option.userId);
        }
    }
}
