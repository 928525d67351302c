using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using Xunit;

namespace PeltaLin.Tests.HostService
{
    /// <summary>
    /// The host's database as the host service makes it at its start (App.OnStartup's CheckSqliteDatabase):
    /// SqliteSettings makes &lt;AppDomain base&gt;/Data/poscomm.db, from an empty Data folder, and ConnBuilder's
    /// "HostDB" connection (this assembly's App.config, as the host's) then goes to it.
    /// </summary>
    internal static class HostDatabase
    {
        public static readonly string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

        private static global::PeltaLin.HostService.SqliteSettings settings;

        public static global::PeltaLin.HostService.SqliteSettings Create()
        {
            UseClientConfiguration();
            SQLiteConnection.ClearAllPools();
            if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
            settings = new global::PeltaLin.HostService.SqliteSettings();
            Assert.True(settings.CheckDatabaseVersion());
            return settings;
        }

        public static void UseClientConfiguration()
        {
            // Under Mono the first use of System.Web (HttpUtility, FormsAuthentication: the store API calls of
            // other tests) makes ConfigurationManager read System.Web's configuration, which holds no application
            // settings; the client configuration (this assembly's App.config) is read again, as on Windows.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            if (system != null && system.GetValue(null)?.GetType().Name == "HttpConfigurationSystem")
            {
                system.SetValue(null, Activator.CreateInstance(system.FieldType.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            }
        }

        public static void Execute(string sql)
        {
            using (var conn = settings.CreateConnection())
            {
                new SQLiteCommand(sql, conn).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql)
        {
            using (var conn = settings.CreateConnection())
            {
                return new SQLiteCommand(sql, conn).ExecuteScalar();
            }
        }
    }
}
