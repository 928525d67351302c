/*
 * Loads and saves hot key settings kept in the hotKey table. The two read methods differ only in
 * their WHERE filters, and both turn each row into a HotKey through Reader. ModifyHotKey writes
 * back the key binding and value of one row, selected by Id. Every method catches all exceptions,
 * logs them, and returns an empty list or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    internal class HotKeyService
    {
        /// <summary>
        /// With isShow false, the whole table comes back with no ORDER BY, so row order is not
        /// guaranteed. With isShow true, only rows whose isShow is non-zero are returned, sorted by
        /// Value.
        /// </summary>
        internal static List<HotKey> GetAll(bool isShow)
        {
            List<HotKey> hotKeyList = new List<HotKey>();

            string strSQL = "SELECT * FROM hotKey";
            if (isShow) strSQL += " WHERE isShow <> 0 ORDER BY Value";
            try
            {
                // The reader is disposed when the using block ends, even if mapping a row throws.
                // Rows read before a failure stay in the returned list.
                using (DBThreadDataReader reader = DBHelper.GetReader(strSQL))
                {
                    while (reader.Read())
                    {
                        hotKeyList.Add(Reader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取所有热键配置时出错：" + ex.ToString());
            }
            return hotKeyList;
        }


        internal static List<HotKey> GetHotKey(int type)
        {
            List<HotKey> hotKeyList = new List<HotKey>();
            // isShow must equal the given type exactly. ifnull(value, '') <> '' drops rows whose
            // value is NULL as well as rows holding an empty string.
            string strSQL = "SELECT * FROM hotKey WHERE isShow = @IsShow and ifnull(value, '') <> ''";

            try
            {
                SQLiteParameter[] sqlParameters ={
                                   new SQLiteParameter("@IsShow", type)};

                using (DBThreadDataReader reader = DBHelper.GetReader(strSQL, sqlParameters))
                {
                    while (reader.Read())
                    {
                        hotKeyList.Add(Reader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取热键配置时出错：" + ex.ToString());
            }

            return hotKeyList;
        }

        internal static bool ModifyHotKey(HotKey hotKey)
        {
            bool result = false;
            // Only KeyModifier, Keys and Value are written; Name and IsShow keep their stored
            // values. Returns false when no row has the given Id or when the update fails.
            string strSQL = "UPDATE hotKey SET KeyModifier=@KeyModifier, Keys=@Keys, Value=@Value WHERE Id=@Id";

            try
            {
                SQLiteParameter[] sqlParameters ={   
                                       new SQLiteParameter("@Id",hotKey.Id),
                                       new SQLiteParameter("@KeyModifier",hotKey.KeyModifier),
                                       new SQLiteParameter("@Keys",hotKey.Keys),
                                       new SQLiteParameter("@Value",hotKey.Value)};//修改热键时保存剩余的参数
                result = DBHelper.ExecuteCommand(strSQL, sqlParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改热键配置时出错：" + ex.ToString());
            }
            return result;

        }

        /// <summary>
        /// Maps one hotKey row. Each NULL column leaves its property at the HotKey default.
        /// </summary>
        private static HotKey Reader(DBThreadDataReader reader)
        {
            HotKey hotKey = new HotKey();

            //初始化再赋值
            if (DBNull.Value != reader["id"])
            {
                hotKey.Id = Convert.ToInt32(reader["id"]);
            }
            if (DBNull.Value != reader["name"])
            {
                hotKey.Name = Convert.ToString(reader["name"]);
            }
            // KeyModifier starts at None. A NULL column, or text that TryEnumPrase cannot parse,
            // therefore leaves the key with no modifier instead of failing the whole row.
            hotKey.KeyModifier = KeyModifiers.None;
            if (DBNull.Value != reader["keyModifier"])
            {
                KeyModifiers tempEnum;
                if (EnumExtensions.TryEnumPrase<KeyModifiers>(reader["keyModifier"].ToString(), out tempEnum))
                {
                    hotKey.KeyModifier = tempEnum;
                }
            }
            if (DBNull.Value != reader["keys"])
            {
                hotKey.Keys = Convert.ToInt32(reader["keys"]);
            }
            if (DBNull.Value != reader["value"])
            {
                hotKey.Value = Convert.ToString(reader["value"]);
            }
            if (DBNull.Value != reader["isShow"])
            {
                hotKey.IsShow = Convert.ToInt32(reader["isShow"]);
            }
            return hotKey;
        }

    }
}
