using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Row, table and connection helpers of the host's data services, over the Infrastructure
    /// conversions and SqlExtensions; a missing column or DBNull gives the default value.
    /// </summary>
    public static class DataExtensions
    {
        public static T GetValue<T>(this DataRow row, string columnName, T defaultValue = default(T))
        {
            return DataTableExtensions.GetValue(row, columnName, defaultValue);
        }

        /// <summary>
        /// null for a missing column or DBNull.
        /// </summary>
        public static T? GetNullableValue<T>(this DataRow row, string columnName) where T : struct
        {
            return DataTableExtensions.GetValue<T?>(row, columnName, null);
        }

        public static T GetJsonValue<T>(this DataRow row, string columnName, T defaultValue = default(T))
        {
            return DataTableExtensions.GetJsonValue(row, columnName, defaultValue);
        }

        public static List<T> ToObjects<T>(this DataTable dt, Func<DataRow, T> creator, bool autoDisposeDataTable = true)
        {
            return DataTableExtensions.ToObjects(dt, creator, autoDisposeDataTable);
        }

        /// <summary>
        /// Maps columns to the properties of T by name.
        /// </summary>
        public static IEnumerable<T> ToObjects<T>(this DataTable dt, bool isIgnoreCase = true) where T : new()
        {
            return DataTableExtensions.ToObjects<T>(dt, isIgnoreCase);
        }

        public static T FirstOrDefault<T>(this DataTable dt, Func<DataRow, T> creator, bool autoDisposeDataTable = true)
        {
            return DataTableExtensions.FirstOrDefault(dt, creator, autoDisposeDataTable);
        }

        /// <summary>
        /// The first row's object; default(T) (null) when the table is empty.
        /// </summary>
        public static T FirstOrDefault<T>(this DataTable dt, Func<DataRow, T> creator, bool returnNullIfEmpty, bool autoDisposeDataTable = true)
        {
            return DataTableExtensions.FirstOrDefault(dt, creator, autoDisposeDataTable);
        }

        public static int ExecuteNonQuery(this DbConnection connection, string commandText, params DbParameter[] param)
        {
            using (var command = SqlExtensions.SetCommand(connection, commandText, param))
            {
                try
                {
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    command.Parameters.Clear();
                }
            }
        }
    }
}
