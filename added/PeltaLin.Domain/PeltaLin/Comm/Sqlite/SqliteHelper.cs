using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Comm.Sqlite
{
    /// <summary>
    /// Plain-SQL access to the till database for the settings and printer repositories. The SQL
    /// text is complete: values are put in with FormatSql, which escapes quotes. Each call opens
    /// its own connection unless a UseCache scope is open on the thread, whose connection is then
    /// shared until the scope is disposed.
    /// </summary>
    public static class SqliteHelper
    {
        private static string connectionString;

        [ThreadStatic]
        private static SqliteCache currentCache;

        /// <summary>
        /// Uses PosDB/posDB.db beside the application.
        /// </summary>
        public static void Initialize()
        {
            Initialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PosDB", "posDB.db"));
        }

        /// <summary>
        /// Uses the given database file, keyed as the till's posDB is (DBConnectionFactory), creating
        /// it and its tables (PosDbSchema) when missing.
        /// </summary>
        public static void Initialize(string dbFile)
        {
            var directory = Path.GetDirectoryName(dbFile);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            connectionString = DBConnectionFactory.CreateConnectionString(Databases.PosDb, dbFile);
            using (var connection = Open())
            {
                PosDbSchema.Ensure(connection);
            }
        }

        /// <summary>
        /// Shares one open connection for the calls made on this thread until disposed. Nested
        /// scopes reuse the outer connection.
        /// </summary>
        public static ISqliteCache UseCache()
        {
            if (currentCache != null)
            {
                return new SqliteCache(currentCache.Connection, false);
            }
            currentCache = new SqliteCache(Open(), true);
            return currentCache;
        }

        /// <summary>
        /// Doubles single quotes so the text can stand inside a quoted SQL literal.
        /// </summary>
        public static string Escape(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// string.Format with every string argument escaped for a quoted SQL literal.
        /// </summary>
        public static string FormatSql(string format, params object[] args)
        {
            var escaped = args == null ? new object[0] : args.Select(o => o is string s ? Escape(s) : o).ToArray();
            return string.Format(format, escaped);
        }

        public static int ExecuteNonQuery(string sql)
        {
            return Run(connection =>
            {
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Runs the SQL with each entry as a parameter; a key without a leading '@', ':' or '$' is
        /// taken as "@key".
        /// </summary>
        public static int ExecuteNonQuery(string sql, Dictionary<string, object> parameters)
        {
            return Run(connection =>
            {
                using (var command = new SQLiteCommand(sql, connection))
                {
                    if (parameters != null)
                    {
                        foreach (var pair in parameters)
                        {
                            var name = pair.Key.Length > 0 && "@:$".IndexOf(pair.Key[0]) >= 0 ? pair.Key : "@" + pair.Key;
                            command.Parameters.AddWithValue(name, pair.Value ?? DBNull.Value);
                        }
                    }
                    return command.ExecuteNonQuery();
                }
            });
        }

        public static object QueryScalar(string sql)
        {
            return Run(connection =>
            {
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            });
        }

        /// <summary>
        /// Rows mapped to T by column name, ignoring case.
        /// </summary>
        public static List<T> QueryList<T>(string sql) where T : new()
        {
            return QueryTable(sql).ToObjects<T>(true).ToList();
        }

        /// <summary>
        /// The first row mapped to T, or default when there is none.
        /// </summary>
        public static T QuerySingle<T>(string sql) where T : new()
        {
            return QueryList<T>(sql).FirstOrDefault();
        }

        private static DataTable QueryTable(string sql)
        {
            return Run(connection =>
            {
                using (var adapter = new SQLiteDataAdapter(sql, connection))
                {
                    var table = new DataTable();
                    adapter.Fill(table);
                    return table;
                }
            });
        }

        private static SQLiteConnection Open()
        {
            if (connectionString == null)
            {
                throw new InvalidOperationException("SqliteHelper.Initialize has not been called.");
            }
            var connection = new SQLiteConnection(connectionString);
            connection.Open();
            return connection;
        }

        private static TResult Run<TResult>(Func<SQLiteConnection, TResult> action)
        {
            if (currentCache != null)
            {
                return action(currentCache.Connection);
            }
            using (var connection = Open())
            {
                return action(connection);
            }
        }

        private sealed class SqliteCache : ISqliteCache
        {
            private readonly bool owner;

            public SqliteCache(SQLiteConnection connection, bool owner)
            {
                Connection = connection;
                this.owner = owner;
            }

            public SQLiteConnection Connection { get; }

            public void Dispose()
            {
                if (owner)
                {
                    currentCache = null;
                    Connection.Dispose();
                }
            }
        }
    }
}
