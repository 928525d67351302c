/*
 * Builds connection strings and connections for each Databases value, taking paths and passwords
 * from DatabaseContext and the connection text from SqliteConnectionFactory. Create and
 * CreateUintOfWork go through DBThreadConnection with a 1000 ms pool timeout. CreateByPath opens a
 * plain SQLiteConnection for an explicit application folder, outside the pool. CloseConnections
 * forwards to ConnectionPool, and the GetDatabaseSchema overloads read the schema through either
 * route, logging any error and returning null.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using System;
using System.Data;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 数据库连接工厂类
    /// </summary>
    public class DBConnectionFactory
    {
        /// <summary>
        /// 设置Sqlite 数据库所在的根目录（不含 PosDB 子文件夹）。
        /// </summary>
        /// <param name="baseDirectory">根目录</param>
        public static void UseBaseDirectory(string baseDirectory)
        {
            // Recomputes every path DatabaseContext holds. Call it before connections are created,
            // because items already pooled keep the connection string they were built with.
            DatabaseContext.UseBaseDirectory(baseDirectory);
        }

        /// <summary>
        /// create the db connecion string via db name
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dbFile"></param>
        /// <returns></returns>
        public static string CreateConnectionString(Databases db = Databases.PosDb, string dbFile = null)
        {
            string dbPasswork = string.Empty;
            string dbFileCurrent = string.Empty;
            // The password always comes from db; only the path can be replaced by dbFile.
            DatabaseContext.GetDb(db, out dbFileCurrent, out dbPasswork);
            if (string.IsNullOrEmpty(dbFile))
            {
                dbFile = dbFileCurrent;
            }

            // The last flag is true only for PosDb and SyncDb.
            return SqliteConnectionFactory.CreateConnectionString(dbFile, dbPasswork, true, (db == Databases.PosDb || db == Databases.SyncDb));
        }

        /// <summary>
        /// 创建成或直接获取一个新的DB连接实例，每个线程包含一个连接对象，线程期间统一打开使用和关闭
        /// </summary>
        /// <returns></returns>
        public static DBThreadConnection Create(Databases db = Databases.PosDb)
        {
            // 1000 ms becomes the item's Timeout, so a released connection lingers roughly 1 to
            // 1.5 s before the 500 ms pool timer disposes it.
            return DBThreadConnection.GetThreadConnection(db, 1000);
        }

        /// <summary>
        /// 按照数据库别名和目录取连接字符串。
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static string CreateConnectionStringByDir(Databases db, string dir)
        {
            string dbPasswork = string.Empty;
            string dbFileCurrent = string.Empty;
            // Returns the resolved file path under dir, not a connection string; the password is
            // dropped.
            DatabaseContext.GetDb(dir, db, out dbFileCurrent, out dbPasswork);
            return dbFileCurrent;
        }

        public static SQLiteConnection CreateByPath(string appPath, Databases db)
        {
            string dbPasswork = string.Empty;
            string dbFileCurrent = string.Empty;
            DatabaseContext.GetDb(appPath, db, out dbFileCurrent, out dbPasswork);
            // The caller owns this connection and must dispose it; ConnectionPool does not track
            // it.
            return SqliteConnectionFactory.Create(dbFileCurrent, dbPasswork, true, true);
        }

        public static ISqliteUnitOfWork CreateUintOfWork(Databases db = Databases.PosDb)
        {
            return new PeltaLin.Persistence.Database.UnitOfWork(DBConnectionFactory.Create(db));
        }

        public static void CloseConnections(Databases db = Databases.PosDb, Action afterAction = null)
        {
            ConnectionPool.CloseConnections(db, afterAction);
        }

        /// <summary>
        /// Empty DataTable
        /// </summary>
        public static readonly DataTable EmptyDataTable = new DataTable();

        public static DataTable GetDatabaseSchema(string appPath, Databases db = Databases.PosDb, string collectionName = "Columns")
        {
            // Stays null if opening or reading fails; the exception is only logged.
            DataTable result = null;

            try
            {
                using (var connection = CreateByPath(appPath, db))
                {
                    // An empty name returns the list of schema collections; the default asks for
                    // Columns.
                    if (string.IsNullOrEmpty(collectionName))
                    {
                        result = connection.GetSchema();
                    }
                    else
                    {
                        result = connection.GetSchema(collectionName);
                    }
                }
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取数据库表结构时出错！" + ex.ToString());
            }

            return result;
        }

        public static DataTable GetDatabaseSchema(Databases db = Databases.PosDb, string collectionName = "Columns")
        {
            DataTable result = null;

            try
            {
                // Unlike the other overload, this one uses the thread's pooled connection and the
                // configured paths, and disposes the DBThreadConnection at the end of the block.
                using (var connection = Create(db))
                {
                    if (string.IsNullOrEmpty(collectionName))
                    {
                        result = connection.GetSchema();
                    }
                    else
                    {
                        result = connection.GetSchema(collectionName);
                    }
                }
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取数据库表结构时出错！" + ex.ToString());
            }

            return result;
        }
    }
}
