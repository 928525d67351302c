/*
 * Tests applying a till setting plan, in which the settings repository reads one plan's items from
 * the till database and writes them as system settings. The constructor seeds plan 7 with three
 * items: a valid TicketPrintNum of 3, one with an empty key, and one with null JSON. It also seeds
 * plan 8 with TicketPrintNum 9, so reading the wrong plan would show in the result. The tests
 * check that only keyed items are written and that the plan uid and update time are recorded. A
 * plan with no items must leave existing settings as they are.
 */
using System;
using System.Linq;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;

    /// <summary>A till setting plan applied through the settings repository as ObjectInitializer maps it: the
    /// plan's items are read from the till db and written as settings.</summary>
    [Collection("Domain database")]
    public class SettingPlanTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own GUID-named directory, removed again in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "plan-" + Guid.NewGuid().ToString("N"));

        public SettingPlanTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var conn = DBConnectionFactory.Create())
            {
                foreach (var (id, plan, json) in new[]
                {
                    (1L, 7L, "{\"optionUid\":1,\"key\":\"TicketPrintNum\",\"value\":\"3\"}"),
                    (2L, 7L, "{\"optionUid\":2,\"key\":\"\",\"value\":\"ignored\"}"),
                    (3L, 7L, (string)null),
                    (4L, 8L, "{\"optionUid\":1,\"key\":\"TicketPrintNum\",\"value\":\"9\"}"),
                })
                {
                    // Parameters carry the values, including plan 7's item whose JSON is null.
                    conn.ExecuteNonQuery("INSERT INTO clientsystemsettingplanitem (id, planUserId, planUid, optionValueJson, sysCreateTime, sysUpdateTime) VALUES (@id, 1, @plan, @json, '2026-01-02 03:04:05', '2026-01-02 03:04:05')",
                        new[] { new SQLiteParameter("@id", id), new SQLiteParameter("@plan", plan), new SQLiteParameter("@json", json) });
                }
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PlanItemsBecomeSettingsAndThePlanIsRecorded()
        {
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            settings.UpdateSettingByPlan(7);

            // The value is "3" from plan 7 and not "9" from plan 8, so only the requested plan's
            // items are applied.
            Assert.Equal("3", settings.GetValue(SystemSettingKey.TicketPrintNum));
            // The applied plan's uid is stored as a setting, as the string "7".
            Assert.Equal("7", settings.GetValue(SystemSettingKey.ClientSystemSettingPlanUid));
            Assert.DoesNotContain(settings.GetAll().Values, s => s.Value == "ignored");  // the item without a key wrote nothing
            // The recorded update time must be readable by DateTime.Parse and within a minute of
            // local now.
            Assert.True(DateTime.Now - DateTime.Parse(settings.GetValue(SystemSettingKey.ClientSystemSettingPlanUpdateTime)) < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void APlanWithoutItemsOnlyRecordsItself()
        {
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // This value is set before the plan is applied, to show that an empty plan does not
            // clear it.
            settings.Set(SystemSettingKey.TicketPrintNum, "2");
            settings.UpdateSettingByPlan(99);

            // Plan 99 has no items, so TicketPrintNum keeps the "2" set just before.
            Assert.Equal("2", settings.GetValue(SystemSettingKey.TicketPrintNum));
            Assert.Equal("99", settings.GetValue(SystemSettingKey.ClientSystemSettingPlanUid));
        }
    }
}
