/*
 * Loads enabled discard reasons from the DiscardReason table, treating a null Enable as enabled.
 * The discardType and cateringProductAttr columns are read only when the reader exposes them, so
 * the same code works on tables that lack those columns. Nothing here catches exceptions, so a
 * database error propagates to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PosTouch.DAL
{
    internal class DiscardInventoryService
    {




        public static List<DiscardReason> GetDiscardReason()
        {
            List<DiscardReason> list = new List<DiscardReason>();
            using (DBThreadDataReader reader = DBHelper.GetReader("SELECT * FROM DiscardReason WHERE (Enable IS NULL OR Enable == 1)"))
            {
                while (reader.Read())
                {
                    DiscardReason discardReason = new DiscardReason();
                    if (DBNull.Value != reader["uid"])
                    {
                        discardReason.Uid = Convert.ToInt64(reader["uid"]);
                    }
                    if (DBNull.Value != reader["detail"])
                    {
                        discardReason.Detail = Convert.ToString(reader["detail"]);
                    }
                    if (DBNull.Value != reader["enable"])
                    {
                        discardReason.Enable = Convert.ToInt32(reader["enable"]);
                    }
                    // These two properties stay null when their column is missing or NULL, so
                    // callers must handle a null int.
                    discardReason.DiscardType = GetNullableInt(reader, "discardType");
                    discardReason.CateringProductAttr = GetNullableInt(reader, "cateringProductAttr");
                    list.Add(discardReason);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null when the column is absent or holds NULL, and otherwise the value converted
        /// to int.
        /// </summary>
        private static int? GetNullableInt(DBThreadDataReader reader, string columnName)
        {
            if (!HasColumn(reader, columnName) || DBNull.Value == reader[columnName])
            {
                return null;
            }
            return Convert.ToInt32(reader[columnName]);
        }

        /// <summary>
        /// Compares field names ignoring case, so a column named DiscardType matches "discardType".
        /// Each call makes one pass over the fields, which happens twice per row in
        /// GetDiscardReason.
        /// </summary>
        private static bool HasColumn(DBThreadDataReader reader, string columnName)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
