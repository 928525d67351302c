/*
 * Opens SQLite connections per database file and, for a file, can wait until every counted
 * connection has closed, checkpoint it, and run a callback once the -wal and -shm files are gone.
 * A static dictionary keyed by file path holds one record per file, created by the first Create
 * call for that path. Create with enableBlock opens the connection under that record's lock and
 * counts it. A StateChange handler decrements the count on close and signals a shared event that
 * CloseConnections waits on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading;

namespace PeltaLin
{
    public partial class SqliteConnectionFactory
    {
        /// <summary>
        /// One record per database path, added by the first Create for that path; the dictionary
        /// itself is the lock for lookups and inserts.
        /// </summary>
        private static Dictionary<string, SqliteConnectionRecord> requestRecords = new Dictionary<string, SqliteConnectionRecord>();
        /// <summary>
        /// Guards the count changes made here and the Set/Reset of the wait event, so a close
        /// cannot slip between CloseConnections' count check and its Reset.
        /// </summary>
        private static object CurrentConnectionCountLockObject = new object();
        /// <summary>
        /// Shared by all files: any counted close sets it, so a waiter on one file also wakes for
        /// closes on another and simply re-checks its own count.
        /// </summary>
        private static ManualResetEvent ConnectionDisposeWaitEvent = new ManualResetEvent(false);

        public static SQLiteConnectionStringBuilder CreateConnectionStringBuilder(string dbFile, string password, bool isWal)
        {
            var connectStringBuilder = new SQLiteConnectionStringBuilder();
            connectStringBuilder.DataSource = dbFile;
            // An empty password means no key: it is left out of the connection string, since
            // System.Data.SQLite 2.0.4 would call sqlite3_key for "password=" as well.
            if (!string.IsNullOrEmpty(password))
                connectStringBuilder.Password = password;
            // isWal false selects JournalMode Off, not a rollback journal.
            if (isWal)
            {
                connectStringBuilder.JournalMode = SQLiteJournalModeEnum.Wal;
            }
            else
            {
                connectStringBuilder.JournalMode = SQLiteJournalModeEnum.Off;
            }
            return connectStringBuilder;
        }

        public static string CreateConnectionString(string dbFile, string password, bool isWal)
        {
            return CreateConnectionStringBuilder(dbFile: dbFile, password: password, isWal: isWal).ToString();
        }

        /// <summary>
        /// Settings are fixed by the first call for a path, because later calls reuse the stored
        /// connection string and ignore their password and isWal. Example: Create(f, p, true)
        /// followed by Create(f, q, false) opens the second connection in WAL with password p.
        /// </summary>
        public static SQLiteConnection Create(string dbFile, string password, bool isWal = true, bool enableBlock = true)
        {
            string connectionString = null;
            SqliteConnectionRecord record;
            lock (requestRecords)
            {
                if (!requestRecords.TryGetValue(dbFile, out record))
                {
                    connectionString = CreateConnectionString(dbFile: dbFile, password: password, isWal: isWal);

                    record = new SqliteConnectionRecord
                    {
                        ConnectionString = connectionString,
                        DbFile = dbFile
                    };

                    requestRecords.Add(dbFile, record);
                    // Stores the WAL flag as app-domain data under the file path, again only on
                    // the first call for that path.
                    AppDomain.CurrentDomain.SetData(dbFile, isWal);
                }
                else
                {
                    connectionString = record.ConnectionString;
                }
            }

            SQLiteConnection connection;
            // Only blocking connections get the close handler and are counted, so non-blocking
            // ones are invisible to CloseConnections.
            if (enableBlock)
            {
                // Opening under the record lock makes Create wait while CloseConnections holds
                // that lock for the same file.
                lock (record)
                {
                    connection = new SQLiteConnection(connectionString);
                    connection.StateChange += Conn_StateChange;
                    connection.Open();
                }

                lock (CurrentConnectionCountLockObject)
                {
                    record.CurrentConnectionCount++;
                }
            }
            else
            {
                connection = new SQLiteConnection(connectionString);
                connection.Open();
            }

            return connection;
        }

        /// <summary>
        /// Runs on every state change of a counted connection but acts only on Closed. The record
        /// is found again through the DataSource parsed from the connection's string, and an
        /// unknown path is ignored.
        /// </summary>
        private static void Conn_StateChange(object sender, StateChangeEventArgs e)
        {
            if (e.CurrentState == ConnectionState.Closed)
            {
                //若链接关闭
                SQLiteConnection conn = sender as SQLiteConnection;
                var connectionStringBuilder = new SQLiteConnectionStringBuilder(conn.ConnectionString);
                SqliteConnectionRecord record;
                lock (requestRecords)
                {
                    if (!requestRecords.TryGetValue(connectionStringBuilder.DataSource, out record))
                    {
                        return;
                    }
                }
                lock (CurrentConnectionCountLockObject)
                {
                    record.CurrentConnectionCount--;
                    // Set inside the count lock so it pairs with the Reset in CloseConnections and
                    // no close is missed.
                    ConnectionDisposeWaitEvent.Set();
                }
            }
        }

        /// <summary>
        /// 关闭数据库文件的所有连接
        /// </summary>
        /// <param name="dbFile"></param>
        /// <param name="afterAction"></param>
        public static void CloseConnections(string dbFile, Action afterAction = null)
        {
            SqliteConnectionRecord record;
            lock (requestRecords)
            {
                // If the path has no record, afterAction runs at once and nothing is waited for or
                // checkpointed.
                if (!requestRecords.TryGetValue(dbFile, out record))
                {
                    if (afterAction != null)
                        afterAction();
                    return;
                }
            }
            lock (record)
            {
                // Loops until the count is zero and neither side file exists. Each pass that finds
                // open connections blocks until some close is signalled, then re-checks.
                while (true)
                {
                    bool mustWait;
                    lock (CurrentConnectionCountLockObject)
                    {
                        mustWait = record.CurrentConnectionCount > 0;
                        if (mustWait)
                        {
                            // Reset under the count lock, so a Set from a close that happens
                            // before WaitOne still releases the wait.
                            ConnectionDisposeWaitEvent.Reset();
                        }
                    }
                    if (mustWait)
                    {
                        ConnectionDisposeWaitEvent.WaitOne();
                    }
                    else
                    {
                        //可以保证没有线程正在使用该数据库文件了
                        using (SQLiteConnection conn = new SQLiteConnection(record.ConnectionString))
                        {
                            // This connection has no StateChange handler, so it does not touch the
                            // count; the FULL checkpoint runs through SetManualCheckPoint.
                            conn.Open();
                            conn.SetManualCheckPoint(SqliteCheckPointMode.Full);

                            conn.Close();
                        }

                        // Forces a collection and waits for finalizers before the file check, so
                        // connection objects that are already unreferenced are finalized first.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();

                        //查询wal和smh文件是否存在
                        var walFile = dbFile + "-wal";
                        var smhFile = dbFile + "-shm";

                        // While either side file remains, the pass sleeps 200 ms and the loop
                        // repeats from the count check, including another checkpoint.
                        if ((System.IO.File.Exists(walFile) || System.IO.File.Exists(smhFile)))
                        {
                            System.Threading.Thread.Sleep(200);
                        }
                        else
                        {
                            if (afterAction != null)
                                afterAction();
                            break;
                        }
                    }
                }
            }
        }
    }
}
