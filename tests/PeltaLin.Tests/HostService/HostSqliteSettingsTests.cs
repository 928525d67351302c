using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.HostService
{
    /// <summary>
    /// The host's database as its start makes it (App.OnStartup: new SqliteSettings().CheckSqliteDatabase())
    /// on an empty Data folder: Data/poscomm.db with the host's tables, stamped with the host's version.
    /// </summary>
    [Collection("Domain database")]
    public class HostSqliteSettingsTests
    {
        [Fact]
        public void The_hosts_database_made_on_an_empty_folder_holds_its_tables_and_version_stamp()
        {
            var settings = HostDatabase.Create();

            Assert.True(File.Exists(Path.Combine(HostDatabase.DataFolder, "poscomm.db")));
            var tables = new HashSet<string>();
            using (var conn = settings.CreateConnection())
            using (var reader = new SQLiteCommand("select name from sqlite_master where type = 'table'", conn).ExecuteReader())
            {
                while (reader.Read()) tables.Add(reader.GetString(0));
            }
            Assert.Subset(tables, new HashSet<string> { "pendingOrder", "pendingOrderItem", "pendingOrderPayment", "tableStatus", "tableOptLog", "hostMetadata", "lorroDorConfig", "DBVersion" });
            Assert.Equal(settings.GetVersion(), settings.GetDbVersion());
        }
    }
}
