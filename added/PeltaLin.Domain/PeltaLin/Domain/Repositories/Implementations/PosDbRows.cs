using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Row reads and writes of the till's posDB shared by the small repositories written for the
    /// host's mapping (their objects carry the tables' column names as property names): a query
    /// read into objects by column name, and an insert of an object's plain values, always with
    /// parameters. Errors are logged and give an empty list or false, as the other repositories do.
    /// </summary>
    internal static class PosDbRows
    {
        public static List<T> Query<T>(string sql, params SQLiteParameter[] parameters) where T : new()
        {
            return Query<T>(Databases.PosDb, sql, parameters);
        }

        public static List<T> Query<T>(Databases db, string sql, params SQLiteParameter[] parameters) where T : new()
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(db))
                {
                    return conn.GetDataTable(sql, parameters).ToObjects<T>().ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询数据失败：" + sql, ex);
                return new List<T>();
            }
        }

        public static object Scalar(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.ExecuteScalar(sql, parameters);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询数据失败：" + sql, ex);
                return null;
            }
        }

        public static bool Execute(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    conn.ExecuteNonQuery(sql, parameters);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存数据失败：" + sql, ex);
                return false;
            }
        }

        /// <summary>
        /// INSERT (or INSERT OR REPLACE) of the object's readable plain properties (numbers, text,
        /// dates, enums as numbers) into the table, column = property name; the names in skip are left out.
        /// </summary>
        public static bool Insert(string table, object row, bool replace = false, params string[] skip)
        {
            var values = PlainValues(row, skip);
            string sql = string.Format("INSERT {0}INTO {1} ({2}) VALUES ({3})", replace ? "OR REPLACE " : "", table,
                string.Join(", ", values.Keys), string.Join(", ", values.Keys.Select(k => "@" + k)));
            return Execute(sql, values.Select(v => new SQLiteParameter("@" + v.Key, v.Value)).ToArray());
        }

        /// <summary>The readable plain properties of an object by name (enums as their numbers, null as DBNull).</summary>
        public static Dictionary<string, object> PlainValues(object row, params string[] skip)
        {
            var result = new Dictionary<string, object>();
            foreach (PropertyInfo p in row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || (skip != null && skip.Contains(p.Name)))
                {
                    continue;
                }
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (!(t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)) || t == typeof(IntPtr))
                {
                    continue;
                }
                object value = p.GetValue(row, null);
                if (value != null && t.IsEnum)
                {
                    value = Convert.ToInt64(value);
                }
                result[p.Name] = value ?? DBNull.Value;
            }
            return result;
        }

        /// <summary>A parameter list "@p0, @p1 ..." for an IN clause and its parameters.</summary>
        public static string InList<T>(IEnumerable<T> values, List<SQLiteParameter> parameters, string prefix = "@p")
        {
            var names = new List<string>();
            foreach (var v in values ?? Enumerable.Empty<T>())
            {
                string name = prefix + parameters.Count;
                parameters.Add(new SQLiteParameter(name, v));
                names.Add(name);
            }
            return names.Count == 0 ? "NULL" : string.Join(", ", names);
        }
    }
}
