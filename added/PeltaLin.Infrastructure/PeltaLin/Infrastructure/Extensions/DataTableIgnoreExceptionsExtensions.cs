using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Infrastructure.Extensions
{
    /// <summary>
    /// Row mapping that can skip rows whose mapping throws.
    /// </summary>
    public static class DataTableIgnoreExceptionsExtensions
    {
        /// <summary>
        /// Like ToObjects(creator); when ignoreExceptions, a row whose creator throws is left out.
        /// </summary>
        public static List<T> ToObjects<T>(this DataTable dt, Func<DataRow, T> creator, bool ignoreExceptions, bool AutoDisposeDataTable = true)
        {
            var list = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    list.Add(creator(row));
                }
                catch (Exception) when (ignoreExceptions)
                {
                }
            }
            if (AutoDisposeDataTable)
            {
                dt.Dispose();
            }
            return list;
        }

        /// <summary>
        /// Like FirstOrDefault(creator); when ignoreExceptions, a first row whose creator throws
        /// gives default(T).
        /// </summary>
        public static T FirstOrDefault<T>(this DataTable dt, Func<DataRow, T> creator, bool ignoreExceptions, bool AutoDisposeDataTable = true)
        {
            try
            {
                return DataTableExtensions.FirstOrDefault(dt, creator, AutoDisposeDataTable);
            }
            catch (Exception) when (ignoreExceptions)
            {
                return default(T);
            }
        }
    }
}
