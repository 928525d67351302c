using System.Data.SQLite;

namespace PeltaLin
{
    public partial class SqliteConnectionFactory
    {
        /// <summary>
        /// pooling keeps closed connections open for reuse; it is meant for the databases that are
        /// opened on every repository call.
        /// </summary>
        public static string CreateConnectionString(string dbFile, string password, bool isWal, bool pooling)
        {
            var builder = CreateConnectionStringBuilder(dbFile: dbFile, password: password, isWal: isWal);
            builder.Pooling = pooling;
            return builder.ToString();
        }

        /// <summary>
        /// Settings that a connection string cannot carry, applied to an open connection: WAL
        /// journaling with NORMAL synchronous writes when isWal.
        /// </summary>
        public static void ApplyConnectionPragmas(SQLiteConnection connection, bool isWal)
        {
            if (!isWal)
            {
                return;
            }
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "PRAGMA journal_mode=WAL; PRAGMA synchronous=NORMAL;";
                command.ExecuteNonQuery();
            }
        }
    }
}
