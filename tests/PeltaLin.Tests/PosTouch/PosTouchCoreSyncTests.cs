/*
 * Each test starts the till over a new posDB in its own temp folder, then hands sync rows built by
 * hand to one filter or subscriber. It then checks what was left behind, through
 * SystemSettingRepository, DBHelper or the notices recorded by RecordingNoticeController. Rows
 * carry their values as assign expressions. For an update, the condition names the row. The
 * collection attribute keeps these tests from running alongside the other domain-database tests,
 * since the start, the connection factory and the container are all reached through static calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.PosTouch
{
    using cn.dalrerio.peltalin.sync;
    using cn.dalrerio.peltalin.sync.query;
    using global::PosTouch.Config.SyncFilters;
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;

    // The till's own sync filters (074 Config/SyncFilters) against settings saved in a real posDB:
    // the user-config filter turns synced user configs into local system settings, and the
    // appointment filter raises a notice through the notice display when the setting allows it.
    [Collection("Domain database")]
    public class PosTouchCoreSyncTests : IDisposable
    {
        /// <summary>
        /// The GUID gives each test instance its own posDB. Dispose climbs two levels from the
        /// file, from …/postouch-core-&lt;guid&gt;/PosDB/posDB.db to …/postouch-core-&lt;guid&gt;,
        /// and deletes that whole folder.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "postouch-core-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");
        /// <summary>
        /// Field initializers run before the constructor body, so this repository exists before
        /// InitializeDomain. Every call the tests make on it comes after the start.
        /// </summary>
        private readonly SystemSettingRepository settings = new SystemSettingRepository();

        public PosTouchCoreSyncTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(dbFile);
            ObjectsContainer.Map<INoticeMessageController, RecordingNoticeController>();
            // Shown is static, so it is emptied for each test, dropping notices an earlier test
            // recorded.
            RecordingNoticeController.Shown.Clear();
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite handles can still hold the file open after the factory's connections
            // close. Clearing the pools lets the folder delete below succeed.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true);
        }

        /// <summary>
        /// Builds one field-equals-value assignment as a sync row carries it. The tests pass null,
        /// strings, ints, longs and DateTimes as the value.
        /// </summary>
        static Expression Assign(string field, object value) => new Expression { field = new Field(field), parameter = value };

        [Fact]
        public void Synced_workflow_config_switches_the_pick_table_engine_and_host_menu_value_2_is_ignored()
        {
            var filter = new SyncUserConfigFilter();

            var insert = new SyncDefinitionItem
            {
                actionName = "insert",
                entityName = "SyncUserConfig",
                assignExpressions = new List<Expression>
                {
                    Assign("configTypeNumber", (int)UserConfigKeys.启用独立式工作流),
                    Assign("configValue", "1"),
                }
            };
            // The filter answers false for this insert. A value of "1" for this key is expected to
            // show up as "0" under DisablePickTableEngine.
            Assert.False(filter.Filter(insert));
            Assert.Equal("0", settings.GetValue(SystemSettingKey.DisablePickTableEngine, null));

            var update = new SyncDefinitionItem
            {
                actionName = "update",
                entityName = "SyncUserConfig",
                assignExpressions = new List<Expression> { Assign("configValue", "2") },
                condition = new cn.dalrerio.peltalin.sync.query.Condition { conditionExpressions = new List<ConditionExpression> { ConditionExpression.eq(new Field("configTypeNumber"), (int)UserConfigKeys.是否使用主机菜单配置) } }
            };
            // A host-menu value of "2" is dropped and the setting stays null, while "1" on the
            // next call is stored. The key being updated comes only from the condition, not from
            // an assignment.
            filter.Filter(update);
            Assert.Null(settings.GetValue(SystemSettingKey.UseHostMenu, null));

            update.assignExpressions = new List<Expression> { Assign("configValue", "1") };
            filter.Filter(update);
            Assert.Equal("1", settings.GetValue(SystemSettingKey.UseHostMenu, null));
        }

        [Fact]
        public void A_synced_update_that_clears_a_config_value_is_ignored_and_keeps_the_setting()
        {
            var filter = new SyncUserConfigFilter();
            settings.Set(SystemSettingKey.UseHostMenu, "1");

            var update = new SyncDefinitionItem
            {
                actionName = "update",
                entityName = "SyncUserConfig",
                assignExpressions = new List<Expression> { Assign("configValue", null) },
                condition = new cn.dalrerio.peltalin.sync.query.Condition { conditionExpressions = new List<ConditionExpression> { ConditionExpression.eq(new Field("configTypeNumber"), (int)UserConfigKeys.是否使用主机菜单配置) } }
            };
            // An update whose configValue is null is rejected and leaves the stored "1" in place.
            Assert.False(filter.Filter(update));
            Assert.Equal("1", settings.GetValue(SystemSettingKey.UseHostMenu, null));
        }

        [Fact]
        public void A_synced_update_that_also_sets_its_update_time_takes_the_config_value()
        {
            var update = new SyncDefinitionItem
            {
                actionName = "update",
                entityName = "SyncUserConfig",
                assignExpressions = new List<Expression> { Assign("configValue", "1"), Assign("updatedDateTime", "2026-05-01 10:00:00") },
                condition = new cn.dalrerio.peltalin.sync.query.Condition { conditionExpressions = new List<ConditionExpression> { ConditionExpression.eq(new Field("configTypeNumber"), (int)UserConfigKeys.是否使用主机菜单配置) } }
            };
            // An extra updatedDateTime assignment beside configValue does not stop the value from
            // being applied.
            new SyncUserConfigFilter().Filter(update);
            Assert.Equal("1", settings.GetValue(SystemSettingKey.UseHostMenu, null));
        }

        [Fact]
        public void A_synced_appointment_raises_a_notice_only_while_appointment_notices_are_on()
        {
            var row = new SyncDefinitionItem
            {
                actionName = "insert",
                entityName = "SyncAppointment",
                assignExpressions = new List<Expression> { Assign("uid", 42L), Assign("beginDateTime", new DateTime(2026, 5, 1, 10, 0, 0)) }
            };

            // The filter passes the row on (true) either way; only the notice depends on
            // POSPFUNCTION_098 being "1".
            settings.Set(SystemSettingKey.POSPFUNCTION_098, "0");
            Assert.True(new AppointmentNoticeSyncFilter().Filter(row));
            Assert.Empty(RecordingNoticeController.Shown);

            settings.Set(SystemSettingKey.POSPFUNCTION_098, "1");
            Assert.True(new AppointmentNoticeSyncFilter().Filter(row));
            var notice = Assert.Single(RecordingNoticeController.Shown);
            Assert.Equal("预约提醒", notice.Title);
            Assert.Equal(MessageNoticeType.Appointment, notice.MessageNoticeType);
            Assert.Equal(MessageNoticeSubType.AppointmentNotice, notice.MessageNoticeSubType);
            // The source is a fixed prefix plus the appointment uid, here 42.
            Assert.StartsWith("appointment_", notice.MessageSource);
            Assert.Contains("42", notice.MessageSource);
        }

        [Fact]
        public void An_appointment_cancel_notification_raises_a_cancel_notice_while_appointment_notices_are_on()
        {
            settings.Set(SystemSettingKey.Pop3Server, "0");
            settings.Set(SystemSettingKey.POSPFUNCTION_098, "1");

            new AppointmentCancelReminderNotificationSubscriber().Process(new cn.dalrerio.peltalin.sync.entity.SyncSystemNotification
            {
                content = "{\"content\":\"您的预约单被取消\",\"appointment\":{\"uid\":42,\"beginDateTime\":\"2026-05-01 10:00:00\"}}"
            });

            // The notice can arrive after Process returns, so the test polls the static list for
            // up to 5000 ms.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => RecordingNoticeController.Shown.Count > 0, 5000));
            Assert.Equal(MessageNoticeSubType.AppointmentCancelNotice, RecordingNoticeController.Shown[0].MessageNoticeSubType);
        }

        [Fact]
        public void A_synced_batch_with_no_stock_left_keeps_the_shelf_life_windows_of_the_products_other_batches()
        {
            // The product's best-before setting has a max of 72 and a min of 24, so its dated
            // batches get a window.
            global::PosTouch.DAL.DBHelper.ExecuteCommand("INSERT INTO cate(productUid, enableBestBefore, bestBeforeSetting) VALUES(1, 1, '[{\"max\":72},{\"min\":24}]')");
            SyncDefinitionItem Batch(long uid, decimal stock) => new SyncDefinitionItem
            {
                actionName = "insert",
                entityName = "SyncProductBatch",
                assignExpressions = new List<Expression> { Assign("uid", uid), Assign("productUid", 1L), Assign("enabled", 1), Assign("currentStock", stock), Assign("productionDate", new DateTime(2026, 5, 1)) }
            };
            var filter = new SyncProductBatchFilter();
            Assert.True(filter.Filter(Batch(10, 5)));
            Assert.True(filter.Filter(Batch(11, 5)));

            // Batch 11 pushed again with currentStock 0 loses its window, while batch 10, still at
            // 5, keeps its row.
            Assert.True(filter.Filter(Batch(11, 0)));

            Assert.Equal(1, global::PosTouch.DAL.DBHelper.GetScalar("SELECT count(*) FROM productBestBeforeForBatch WHERE productBatchUid = 10"));
            Assert.Equal(0, global::PosTouch.DAL.DBHelper.GetScalar("SELECT count(*) FROM productBestBeforeForBatch WHERE productBatchUid = 11"));
        }

        /// <summary>
        /// ObjectsContainer.Map is given only the type and creates the instances itself, so notices
        /// go into a static list that every instance shares.
        /// </summary>
        public class RecordingNoticeController : INoticeMessageController
        {
            public static readonly List<NoticeMessageContent> Shown = new List<NoticeMessageContent>();

            public void ShowNotice(NoticeMessageContent content) => Shown.Add(content);

            public void SetHandler(INoticeMessageHandler noticeMessageHandler) { }
        }
    }
}
