/*
 * On received SyncProductRequestItem items, copies each productUnitPrice assignment into an added
 * price assignment with the same operator and parameter type; the filter always returns false.
 */
using cn.dalrerio.peltalin.sync;
using System.Linq;
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.query;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// sccp-的旧版本商品SKU名称为productUnitPrice,sccp+需要修改为price
    /// </summary>
    public class ProductRequestItemSyncFilter : ISyncFilter
    {
        public SyncState FilterInState
        {
            get
            {
                return SyncState.Received;
            }
        }

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new string[] { "SyncProductRequestItem" };
            }
        }

        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {

            if (data == null || data.assignExpressions == null)
                return false;

            // The count is taken before the loop, so price expressions added inside it are not
            // revisited.
            int resultCount = data.assignExpressions.Count;
            for (int i = 0; i < resultCount; i++)
            {
                Expression entry = data.assignExpressions.ElementAt(i);

                if (entry != null && entry.field != null && !string.IsNullOrEmpty(entry.field.name))
                {
                    // The match ignores case, so ProductUnitPrice also triggers the copy.
                    if (entry.field.name.Equals("productUnitPrice", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The parameter is carried over in string form, and a null parameter
                        // becomes "".
                        var value = entry.parameter?.ToString()??"";
                        data.assignExpressions.Add(new Expression() { field = new Field() { name = "price" }, @operator = entry.@operator, parameterType = entry.parameterType, parameter = value });
                    }
                }
            }
            return false;
        }
    }
}
