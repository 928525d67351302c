using System;
using System.Collections.Generic;
using System.Data.Common;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Column reads by name on the reader's current row, like the DataRow GetValue helpers: a
    /// missing column or a database null gives the default.
    /// </summary>
    public static class DbDataReaderExtensions
    {
        public static T GetValue<T>(this DbDataReader reader, string columnName, T defaultValue = default(T))
        {
            var ordinal = FindOrdinal(reader, columnName);
            if (ordinal < 0 || reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }
            var value = reader.GetValue(ordinal);
            if (value is T typed)
            {
                return typed;
            }
            var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (targetType.IsEnum)
            {
                return value is string text ? (T)Enum.Parse(targetType, text) : (T)Enum.ToObject(targetType, value);
            }
            if (value is string s && s.Length == 0)
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(value, targetType);
        }

        public static T? GetNullableValue<T>(this DbDataReader reader, string columnName, T? defaultValue = null) where T : struct
        {
            var ordinal = FindOrdinal(reader, columnName);
            if (ordinal < 0 || reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }
            return reader.GetValue<T>(columnName);
        }

        /// <summary>
        /// Reads all remaining rows through creator and disposes the reader.
        /// </summary>
        public static List<T> ToObjects<T>(this DbDataReader reader, Func<DbDataReader, T> creator)
        {
            var result = new List<T>();
            using (reader)
            {
                while (reader.Read())
                {
                    result.Add(creator(reader));
                }
            }
            return result;
        }

        /// <summary>
        /// The first row made by the creator, or default when there is none; the reader is
        /// disposed afterwards when autoDispose is true.
        /// </summary>
        public static T FirstOrDefault<T>(this DbDataReader reader, Func<DbDataReader, T> creator, bool autoDispose)
        {
            try
            {
                return reader.Read() ? creator(reader) : default(T);
            }
            finally
            {
                if (autoDispose)
                {
                    reader.Dispose();
                }
            }
        }

        private static int FindOrdinal(DbDataReader reader, string columnName)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
