/*
 * Creates a new SQLite connection from a fresh SqliteSettings object on every call.
 */
using log4net;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    public static class HostDbConnectionFactory
    {
        public static SQLiteConnection Create()
        {
            var settings = new HostService.SqliteSettings();
            return settings.CreateConnection();
        }
    }
}
