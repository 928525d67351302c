/*
 * Stores message notice settings in a SQLite table, MessageNoticeSettings, in PosDB/msg.db under
 * the application base directory. The static constructor gets the connection string from
 * SQLitePersistenceHelper and creates the table and indexes once, before any instance member runs.
 * GetAll and Set each open a fresh connection inside the helper's busy retry, so a locked database
 * is tried up to three times before the error reaches the caller. Set replaces the whole table,
 * and GetAll returns the rows ordered by Uid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Infrastructure.Persistence
{
    public class SQLiteMessageSettingRepository : IMessageSettingRepository
    {
        private static readonly string _connectionString;

        /// <summary>
        /// If database setup or schema creation throws here, the type fails to initialize, and
        /// later uses of the class throw TypeInitializationException.
        /// </summary>
        static SQLiteMessageSettingRepository()
        {
            _connectionString = SQLitePersistenceHelper.InitializeDatabase(GetDefaultPath());
            // Runs after the connection string is assigned, because EnsureSchema reads
            // _connectionString.
            EnsureSchema();
        }

        public IList<MessageSetting> GetAll()
        {
            return SQLitePersistenceHelper.ExecuteWithBusyRetry(() => GetAllCore());
        }

        private IList<MessageSetting> GetAllCore()
        {
            var list = new List<MessageSetting>();
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Uid, Type, SubType, ShowPopup, PlayTts FROM MessageNoticeSettings ORDER BY Uid";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(MapNew(reader));
                    }
                }
            }
            return list;
        }

        public bool Set(IEnumerable<MessageSetting> items)
        {
            return SQLitePersistenceHelper.ExecuteWithBusyRetry(() => SetCore(items));
        }

        /// <summary>
        /// The delete and the inserts share one transaction. If any insert throws, disposing the
        /// uncommitted transaction rolls back the delete too. When the busy retry runs this again,
        /// items is enumerated again.
        /// </summary>
        private bool SetCore(IEnumerable<MessageSetting> items)
        {
            using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
            using (var tx = conn.BeginTransaction())
            {
                using (var del = conn.CreateCommand())
                {
                    del.Transaction = tx;
                    del.CommandText = "DELETE FROM MessageNoticeSettings";
                    del.ExecuteNonQuery();
                }

                // A null items leaves the table empty after the commit.
                if (items != null)
                {
                    using (var ins = conn.CreateCommand())
                    {
                        ins.Transaction = tx;
                        ins.CommandText = "INSERT OR REPLACE INTO MessageNoticeSettings (Uid, Type, SubType, ShowPopup, PlayTts) VALUES (@Uid,@Type,@SubType,@ShowPopup,@PlayTts)";
                        ins.Parameters.Add(new SQLiteParameter("@Uid"));
                        ins.Parameters.Add(new SQLiteParameter("@Type"));
                        ins.Parameters.Add(new SQLiteParameter("@SubType"));
                        ins.Parameters.Add(new SQLiteParameter("@ShowPopup"));
                        ins.Parameters.Add(new SQLiteParameter("@PlayTts"));
                        // Parameters are created once, and only their values change for each item.
                        // Duplicate Uids do not fail, because INSERT OR REPLACE keeps the last
                        // item with that Uid.
                        foreach (var item in items)
                        {
                            ins.Parameters["@Uid"].Value = item.Uid;
                            // A null Type is stored as an empty string, while a null SubType is
                            // stored as SQL NULL.
                            ins.Parameters["@Type"].Value = item.Type ?? string.Empty;
                            ins.Parameters["@SubType"].Value = (object?)item.SubType ?? DBNull.Value;
                            ins.Parameters["@ShowPopup"].Value = item.ShowPopup;
                            // PlayTts is stored as 1 or 0, and ShowPopup is written as the integer
                            // it holds.
                            ins.Parameters["@PlayTts"].Value = item.PlayTts ? 1 : 0;
                            ins.ExecuteNonQuery();
                        }
                    }
                }

                tx.Commit();
                // Returns true whenever it returns at all; failures surface as exceptions.
                return true;
            }
        }

        /// <summary>
        /// Reads columns by ordinal, so the SELECT in GetAllCore must keep the order Uid, Type,
        /// SubType, ShowPopup, PlayTts. PlayTts is true for any non-zero stored value.
        /// </summary>
        private static MessageSetting MapNew(IDataRecord r) => new MessageSetting
        {
            Uid = Convert.ToInt64(r[0]),
            Type = Convert.ToString(r[1]),
            SubType = Convert.ToString(r[2]),
            ShowPopup = Convert.ToInt32(r[3]),
            PlayTts = Convert.ToInt32(r[4]) != 0
        };

        private static void EnsureSchema()
        {
            SQLitePersistenceHelper.ExecuteSchemaWithBusyRetry(() =>
            {
                using (var conn = SQLitePersistenceHelper.OpenConnection(_connectionString))
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS MessageNoticeSettings (Uid INTEGER PRIMARY KEY, Type TEXT, SubType TEXT, ShowPopup INTEGER, PlayTts INTEGER)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS IX_MessageNoticeSettings_Uid ON MessageNoticeSettings(Uid)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS IX_MessageNoticeSettings_TypeSubType ON MessageNoticeSettings(Type, SubType)";
                    cmd.ExecuteNonQuery();
                }
            });
        }

        private static string GetDefaultPath()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(baseDir, "PosDB", "msg.db");
        }
    }
}
