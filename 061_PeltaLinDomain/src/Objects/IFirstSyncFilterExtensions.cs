/*
 * Maps requested column names to their positions in a query result's field list, matching names
 * case-insensitively under the current culture.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public static class IFirstSyncFilterExtensions
    {
        /// <summary>
        /// 在数据集中查找多个字段的索引
        /// </summary>
        /// <param name="filter">第一个过滤器</param>
        /// <param name="rows">数据集</param>
        /// <param name="fields">需要找到的字段名，不区分大小写</param>
        /// <returns>字段名与其在数据集中的索引</returns>
        public static IDictionary<string, int> FindFieldIndexs(this IFirstSyncFilter filter, SelectResult rows, params string[] fields)
        {
            // Each key is spelled as the caller gave it, and a requested name with no matching
            // column is left out. For example, columns Id, Name, Price with fields "name", "price"
            // give {name: 1, price: 2}.
            Dictionary<string, int> fieldMap = new Dictionary<string, int>();

            int valueCount = rows.fields.Count;

            for (int i = 0; i < valueCount; i++)
            {
                Field field = rows.fields[i];
                foreach (var fieldname in fields)
                {
                    if (field.name.Equals(fieldname, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Add throws if two columns match the same requested name; the break stops
                        // one column from being recorded under a second requested name.
                        fieldMap.Add(fieldname, i);
                        break;
                    }
                }
            }

            return fieldMap;
        }
    }
}
