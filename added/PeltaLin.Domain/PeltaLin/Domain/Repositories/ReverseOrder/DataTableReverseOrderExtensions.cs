using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Repositories.ReverseOrder
{
    /// <summary>
    /// The row readers with a reverseOrder flag that the AI product mapping repository calls: with reverseOrder the
    /// rows are read from the last to the first (otherwise as the Infrastructure's ToObjects/FirstOrDefault); the
    /// table is disposed after reading unless AutoDisposeDataTable is false. reverseOrder comes last and is off by
    /// default, so the other repositories' calls read as the Infrastructure's do.
    /// table is disposed after reading unless AutoDisposeDataTable is false. In a namespace of its own, so only the file that imports it (AIProductMappingRepository.cs) sees these overloads.
    /// </summary>
    internal static class DataTableReverseOrderExtensions
    {
        public static List<T> ToObjects<T>(this DataTable dt, Func<DataRow, T> creator, bool AutoDisposeDataTable = true, bool reverseOrder = false)
        {
            var list = new List<T>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                list.Add(creator(dt.Rows[reverseOrder ? dt.Rows.Count - 1 - i : i]));
            }
            if (AutoDisposeDataTable)
            {
                dt.Dispose();
            }
            return list;
        }

        public static T FirstOrDefault<T>(this DataTable dt, Func<DataRow, T> creator, bool AutoDisposeDataTable = true, bool reverseOrder = false)
        {
            T result = default(T);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = creator(dt.Rows[reverseOrder ? dt.Rows.Count - 1 : 0]);
            }
            if (AutoDisposeDataTable && dt != null)
            {
                dt.Dispose();
            }
            return result;
        }
    }
}
