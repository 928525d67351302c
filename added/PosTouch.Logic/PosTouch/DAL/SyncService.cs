using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch.DAL
{
    /// <summary>
    /// The sync messages the till keeps in its sync table (stock flows sent to or from the store
    /// and the other messages of the server), read by their type numbers.
    /// </summary>
    public static class SyncService
    {
        /// <summary>
        /// The kept messages whose type number is one of syncTypes, oldest first; with
        /// onlyUnconfirmed, only those not yet confirmed (confirmed NULL or 0). No types give an
        /// empty list.
        /// </summary>
        public static List<SyncContent> GetAllSyncList(int[] syncTypes, bool onlyUnconfirmed)
        {
            var list = new List<SyncContent>();
            if (syncTypes == null || syncTypes.Length == 0)
            {
                return list;
            }
            var parameters = syncTypes.Select((type, i) => new SQLiteParameter("@type" + i, type)).ToArray();
            string sql = "SELECT * FROM sync WHERE syncTypeNumber IN (" + string.Join(",", parameters.Select(p => p.ParameterName)) + ")"
                + (onlyUnconfirmed ? " AND (confirmed IS NULL OR confirmed = 0)" : "")
                + " ORDER BY datetime";
            using (DBThreadDataReader reader = DBHelper.GetReader(sql, parameters))
            {
                var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    columns.Add(reader.GetName(i));
                }
                while (reader.Read())
                {
                    list.Add(new SyncContent
                    {
                        Id = ReadLong(reader, columns, "id"),
                        UId = ReadLong(reader, columns, "uid"),
                        UserId = ReadLong(reader, columns, "userId"),
                        ToUserId = ReadLong(reader, columns, "toUserId"),
                        FromUserId = (int)ReadLong(reader, columns, "fromUserId"),
                        SyncTypeNumber = (int)ReadLong(reader, columns, "syncTypeNumber"),
                        Json = ReadString(reader, columns, "json"),
                        Remarks = ReadString(reader, columns, "remarks"),
                        Datetime = columns.Contains("datetime") && reader["datetime"] != DBNull.Value ? Convert.ToDateTime(reader["datetime"]) : default(DateTime),
                        Confirmed = (int)ReadLong(reader, columns, "confirmed"),
                        StockFlowId = ReadLong(reader, columns, "stockFlowId"),
                    });
                }
            }
            return list;
        }

        private static long ReadLong(DBThreadDataReader reader, HashSet<string> columns, string name)
        {
            return columns.Contains(name) && reader[name] != DBNull.Value ? Convert.ToInt64(reader[name]) : 0L;
        }

        private static string ReadString(DBThreadDataReader reader, HashSet<string> columns, string name)
        {
            return columns.Contains(name) && reader[name] != DBNull.Value ? Convert.ToString(reader[name]) : null;
        }
    }
}
