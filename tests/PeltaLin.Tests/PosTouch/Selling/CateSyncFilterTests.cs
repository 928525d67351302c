using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Selling
{
    using cn.dalrerio.peltalin.sync;
    using cn.dalrerio.peltalin.sync.query;
    using global::PosTouch.Config.SyncFilters;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data;

    /// <summary>
    /// The till's product-settings sync (074 Config/SyncFilters/CateSyncFilter, built in the PosTouch exe): a
    /// pushed SyncCate with best-before settings gives each of the product's batches with a production date its
    /// near/over best-before times in posDB (productBestBeforeForBatch, through the repository ObjectInitializer
    /// maps); a push that turns best-before off clears them. The AI product mappings the start's sync filters
    /// (SyncProductFilter, SyncAIProductMappingFilter) remove once a pushed sync is saved (through the notice handler
    /// and change-set processor the start registers).
    /// </summary>
    [Collection("Domain database")]
    public class CateSyncFilterTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cate-sync-" + Guid.NewGuid().ToString("N"));

        public CateSyncFilterTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // a sync registry of its own, as a fresh process has (the other tests' starts registered theirs in the shared one)
            InstanceFactory.Current.RemoveMap<SyncConfiguration>(null);
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, barcode, categoryUId, enable) VALUES(5, 'Bread', '6905', 2, 1)");
            // two batches in stock, one of them without a production date, and one sold out
            DBHelper.ExecuteCommand("INSERT INTO ProductBatch(uid, productUid, batchNO, enabled, currentStock, datetime, productionDate) VALUES " +
                "(51, 5, 'B1', 1, 4, '2026-05-01 09:00:00', '2026-05-01 08:00:00'), (52, 5, 'B2', 1, 2, '2026-05-01 10:00:00', NULL), (53, 5, 'B3', 1, 0, '2026-05-01 11:00:00', '2026-05-01 06:00:00')");
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        private static SyncDefinitionItem Cate(long productUid, int enableBestBefore, string bestBeforeSetting)
        {
            return new SyncDefinitionItem
            {
                actionName = "update",
                entityName = "SyncCate",
                assignExpressions = new List<Expression>
                {
                    new Expression { field = new Field("productUid"), parameter = productUid },
                    new Expression { field = new Field("enableBestBefore"), parameter = enableBestBefore },
                    new Expression { field = new Field("bestBeforeSetting"), parameter = bestBeforeSetting },
                }
            };
        }

        private static List<DataRow> Windows()
        {
            using (var connection = DBConnectionFactory.Create(Databases.PosDb))
            {
                return connection.GetDataTable("SELECT productBatchUid, beforeDateTime, afterDateTime FROM productBestBeforeForBatch ORDER BY productBatchUid").Rows.Cast<DataRow>().ToList();
            }
        }

        [Fact]
        public void Best_before_settings_give_each_dated_batch_its_times_and_turning_them_off_clears_them()
        {
            var filter = new CateSyncFilter();

            // three levels: the first one's max (72 h) is the near time, the last one's min (24 h) the over time
            Assert.True(filter.Filter(Cate(5, 1, "[{\"max\":72,\"min\":48},{\"max\":48,\"min\":24},{\"max\":24,\"min\":24}]")));
            var row = Assert.Single(Windows());
            Assert.Equal(51L, Convert.ToInt64(row["productBatchUid"]));
            Assert.Equal(new DateTime(2026, 5, 4, 8, 0, 0), Convert.ToDateTime(row["beforeDateTime"]));
            Assert.Equal(new DateTime(2026, 5, 2, 8, 0, 0), Convert.ToDateTime(row["afterDateTime"]));

            // best-before turned off for the product: its batches' times are gone
            Assert.True(filter.Filter(Cate(5, 0, null)));
            Assert.Empty(Windows());
        }

        [Fact]
        public void A_pushed_sync_that_disables_a_product_or_deletes_a_study_result_removes_their_AI_mappings()
        {
            DBHelper.ExecuteCommand("INSERT INTO AIProductMapping(uid, detectResult, clickResult, studyReultKey) VALUES " +
                "(1, 'bun', '6905', 'K1'), (2, 'cake', '7001', 'K2'), (3, 'tea', '7002', 'K3')");
            var rows = new List<SyncDefinitionItem>
            {
                new SyncDefinitionItem
                {
                    actionName = "update", entityName = "SyncProduct",
                    assignExpressions = new List<Expression> { new Expression { field = new Field("enable"), parameter = -1 } },
                    condition = new cn.dalrerio.peltalin.sync.query.Condition { conditionExpressions = new List<ConditionExpression> { ConditionExpression.eq(new Field("uid"), 5L) } }
                },
                new SyncDefinitionItem
                {
                    actionName = "delete", entityName = "SyncAiStudyResult",
                    condition = new cn.dalrerio.peltalin.sync.query.Condition { conditionExpressions = new List<ConditionExpression> { ConditionExpression.eq(new Field("studyReultKey"), "K2") } }
                },
            };

            var content = new SyncContent { Id = 8, SyncTypeNumber = 140, Json = new SyncDefinition { syncDefinitionItems = rows }.ToJson() };

            // the pushed change set, handed to the subscriber of its notice type this start registered, as SyncClient hands it on
            NotifyConfiguration.GetSubscribers(140).Last().Process(new FenlaTra.Entity.NotifyMessage { MessageType = 140 }, new[] { content });

            // the bun's mapping (the disabled product's barcode) and the deleted study result are gone
            Assert.Equal(1, DBHelper.GetScalar("SELECT count(*) FROM AIProductMapping"));
            Assert.Equal(3, DBHelper.GetScalar("SELECT uid FROM AIProductMapping"));
        }
    }
}
