/*
 * Runs the restaurant table rules against a fresh posDB in a temp directory of its own. The
 * constructor closes leftover connections, initializes the domain over the new database and seeds
 * two tables, one with a minimum fee and one without. Dispose restores the industry version,
 * closes connections, clears the SQLite pool and deletes the directory. Tests that change
 * process-wide state (industry version, current cashier, store API mapping) put it back. The
 * shared xUnit collection keeps these tests from running in parallel with the other database
 * tests.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using global::PosTouch.ViewModels.ChineseFoodPage;
    using global::PosTouch.ViewModels.ChineseFoodPage.AreaManager;
    using global::PosTouch.ViewModels.ChineseFoodPage.SelfOrder;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// Rules of the restaurant table screens that run without WPF: what a tap on a table does, the
    /// table's minimum fee (read from the till's restaurantTable through the mapped repository) and
    /// the self-service order rules of the host actions' responses.
    /// </summary>
    [Collection("Domain database")]
    public class TableRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own directory and
        /// posDB.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cf-table-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured at construction so Dispose can restore the process-wide value after a test
        /// switches it to Catering or Retail.
        /// </summary>
        private readonly IndustryVersion industry = PosClientContext.IndustryVersion;

        public TableRulesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // the till's start; the system settings are kept in its posDB, through the Sqlite helper
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Table 21 stores a minimum fee of 300 and table 22 stores NULL; the minimum-fee
                // test looks them up by these uids.
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, restaurantAreaUId, name, enable, tableType, seatingMinFeeLimit) VALUES(21, 1, 'VIP1', 1, 0, 300), (22, 1, 'A1', 1, 0, NULL)");
            }
        }

        public void Dispose()
        {
            // Restored first, so a test that fails partway through still leaves the industry
            // version as it found it.
            PosClientContext.IndustryVersion = industry;
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled connections can keep the database file open, which would make the directory
            // delete below fail.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_tapped_table_is_opened_when_empty_and_a_paid_unuploaded_order_is_resubmitted()
        {
            // Each status maps to one action; for example Paid leads to QuickCashier, while
            // PaidUnUpload leads to resubmitting the order.
            Assert.Equal(ChineseFoodTableNormalAction.OpenTable, ChineseFoodTableActionDecision.GetNormalAction(TableInStatus.Normal));
            Assert.Equal(ChineseFoodTableNormalAction.RetrySubmitPaidUnUploadOrder, ChineseFoodTableActionDecision.GetNormalAction(TableInStatus.PaidUnUpload));
            Assert.Equal(ChineseFoodTableNormalAction.QuickCashier, ChineseFoodTableActionDecision.GetNormalAction(TableInStatus.Paid));
            Assert.Equal(ChineseFoodTableNormalAction.ClearTable, ChineseFoodTableActionDecision.GetNormalAction(TableInStatus.ToBeCleared));
            Assert.Equal(ChineseFoodTableNormalAction.OpenOrderDetails, ChineseFoodTableActionDecision.GetNormalAction(TableInStatus.Ordered));
        }

        [Fact]
        public void The_minimum_fee_comes_from_the_table_unless_the_caller_gives_one_and_only_binds_catering()
        {
            // Table 21 yields its stored 300; table 22's NULL column and uid 0, which matches no
            // row, both yield null. A fee the caller passes, here 0, takes precedence over the
            // stored 300.
            Assert.Equal(300m, ChineseFoodMinimumFeeOrderHelper.GetMinimumFee(new TableStatus { TableUid = 21 }));
            Assert.Null(ChineseFoodMinimumFeeOrderHelper.GetMinimumFee(new TableStatus { TableUid = 22 }));
            Assert.Null(ChineseFoodMinimumFeeOrderHelper.GetMinimumFee(new TableStatus { TableUid = 0 }));
            Assert.Equal(0m, ChineseFoodMinimumFeeOrderHelper.GetMinimumFee(new TableStatus { TableUid = 21 }, 0m));

            // passes without a prompt: the amount meets the minimum, or the industry has no minimum fee
            PosClientContext.IndustryVersion = IndustryVersion.Catering;
            // The first argument is the minimum fee and the second the amount: 300 against 300
            // passes because the amount equals the minimum, and a null minimum passes whatever the
            // amount.
            Assert.True(ChineseFoodMinimumFeeOrderHelper.TryValidate(300m, 300m, "下单", "继续下单"));
            Assert.True(ChineseFoodMinimumFeeOrderHelper.TryValidate(null, 10m, "下单", "继续下单"));
            PosClientContext.IndustryVersion = IndustryVersion.Retail;
            // Under Retail, 10 is below 300 and still passes, because the check binds only
            // catering.
            Assert.True(ChineseFoodMinimumFeeOrderHelper.TryValidate(300m, 10m, "下单", "继续下单"));
        }

        [Fact]
        public void A_repeated_self_service_order_is_cleaned_up_locally_and_only_manual_actions_show_failures()
        {
            // The set stands in for the local orders; its Contains and Remove are handed to the
            // policy as delegates.
            var orders = new System.Collections.Generic.HashSet<string> { "S1" };
            int cleaned = 0;
            // With both flags false the result is Failure and the remove delegate is not used, so
            // S1 stays in the set.
            Assert.Equal(SelfServiceOrderActionResponseState.Failure,
                SelfServiceOrderRepeatCleanupPolicy.Resolve(false, false, "S1", orders.Contains, orders.Remove));
            Assert.Contains("S1", orders); // not a repeat: nothing removed
            // With both flags true and S1 present, S1 is removed and the cleanup callback runs
            // once, so cleaned goes from 0 to 1.
            Assert.Equal(SelfServiceOrderActionResponseState.RepeatCleaned,
                SelfServiceOrderRepeatCleanupPolicy.Resolve(true, true, "S1", orders.Contains, orders.Remove, () => cleaned++));
            Assert.DoesNotContain("S1", orders);
            Assert.Equal(1, cleaned);
            // Contains always returns true and Remove returns false, so the order looks unremoved
            // and cleanup is reported as failed.
            Assert.Equal(SelfServiceOrderActionResponseState.RepeatCleanupFailed,
                SelfServiceOrderRepeatCleanupPolicy.Resolve(true, true, "S2", o => true, o => false)); // still there after removal

            // Failures are shown for the manual Client entry but not for the Auto entry.
            Assert.True(SelfServiceOrderInteractionPolicy.ShouldShowFailure(SelfServiceOrderEntry.Client));
            Assert.False(SelfServiceOrderInteractionPolicy.ShouldShowFailure(SelfServiceOrderEntry.Auto));
            Assert.Equal("自动重试", SelfServiceOrderInteractionPolicy.GetEntryName(SelfServiceOrderEntry.Auto));
        }

        [Fact]
        public void A_table_opens_at_once_only_when_the_till_does_not_ask_for_the_station()
        {
            // the till's system settings, as AreaTableManager reads them when a table is opened
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Settings go through the repository that CheckOpenTableWithoutChooseStation reads.
            // The trace runs: all zero gives false; enabling the open-without-station setting
            // gives true; requiring a station turns it back to false; fast-food ordering then
            // gives true again.
            settings.Set(SystemSettingKey.CustomTableMakeOrderAsFastFood, "0");
            settings.Set(SystemSettingKey.IsMustChooseStation, "0");
            settings.Set(SystemSettingKey.OpenTableWithoutChooseStation, "0");
            Assert.False(AreaTableManager.CheckOpenTableWithoutChooseStation()); // the open-table form is shown
            settings.Set(SystemSettingKey.OpenTableWithoutChooseStation, "1");
            Assert.True(AreaTableManager.CheckOpenTableWithoutChooseStation());
            settings.Set(SystemSettingKey.IsMustChooseStation, "1");
            Assert.False(AreaTableManager.CheckOpenTableWithoutChooseStation());
            settings.Set(SystemSettingKey.CustomTableMakeOrderAsFastFood, "1"); // fast-food ordering wins
            Assert.True(AreaTableManager.CheckOpenTableWithoutChooseStation());
        }

        [Fact]
        public void Dish_options_sent_to_the_host_and_back_keep_their_quantity_and_fixed_price()
        {
            var options = new System.Collections.Generic.List<ProductAttribute>
            {
                new ProductAttribute { uid = 7, attributeGroup = "Spice", attributeName = "Hot", attributeValue = "2", quantity = 2m, fixedPrice = 1, minSellQuantity = 1 }
            };
            // Converts the attributes to the host form and back. Quantity 2 survives the first
            // step, and name, fixedPrice and minSellQuantity survive the round trip.
            var host = ChineseFoodOrderDataTransferBase.GetAttributes(options);
            Assert.Equal(2m, host[0].quantity);
            var back = ChineseFoodOrderDataTransferBase.GetAttributes(host);
            Assert.Equal("Hot", back[0].attributeName);
            Assert.Equal(1, back[0].fixedPrice);
            Assert.Equal(1, back[0].minSellQuantity);
            // An empty list yields null, not an empty list.
            Assert.Null(ChineseFoodOrderDataTransferBase.GetAttributes(new System.Collections.Generic.List<ProductAttribute>()));
        }

        [Fact]
        public void A_held_order_whose_back_office_upload_fails_is_only_logged()
        {
            // Saved so the finally block can restore the cashier the other tests expect.
            var cashierBefore = Cashier.Current;
            Cashier.Current = new Cashier { UId = 7 };
            // the store API double throws for a plain request, as a failed call does
            InstanceFactory.Current.MapDelegateIfExitReplace<PeltaLin.Domain.Services.IStoreApiServices>(() => new Modules.BackOffice.WebOrderWriteOffTests.StoreApi());
            try
            {
                // There is no assertion here: the test passes only if the failed upload does not
                // throw out of this call.
                LogSensitiveDataManager.UploadPendingOrder(new TableStatus { TableUid = 21 }, new PendingOrder { Uid = 5 }, new[] { new PendingOrderItem { Uid = 6, ProductUid = 901 } });
            }
            finally
            {
                // Runs in finally so later tests do not see the throwing double or the substituted
                // cashier, even when the call throws.
                InstanceFactory.Current.RemoveMap<PeltaLin.Domain.Services.IStoreApiServices>(null);
                Cashier.Current = cashierBefore;
            }
        }
    }
}
