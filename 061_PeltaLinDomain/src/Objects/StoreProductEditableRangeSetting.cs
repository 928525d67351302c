/*
 * Holds one store setting row that includes or excludes a product, category or product tag from
 * the editable range. The entity is identified by EntityType and EntityKey, and IncludeType is 1
 * for include or 2 for exclude. Create builds an instance from a DataRow by reading its named
 * columns.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class StoreProductEditableRangeSetting
    {
        public const string EntityTypeProduct = "product";
        public const string EntityTypeCategory = "category";
        public const string EntityTypeProductTag = "productTag";

        public const short IncludeTypeInclude = 1;
        public const short IncludeTypeExclude = 2;

        public long Id { get; set; }
        public int UserId { get; set; }
        public long Uid { get; set; }
        public string EntityType { get; set; }
        public long EntityKey { get; set; }
        public short IncludeType { get; set; }

        /// <summary>
        /// A stored IncludeType other than 1 or 2 makes both IsInclude and IsExclude false.
        /// </summary>
        public bool IsInclude => IncludeType == IncludeTypeInclude;
        public bool IsExclude => IncludeType == IncludeTypeExclude;

        /// <summary>
        /// The row must carry the columns id, userId, uid, entityType, entityKey and includeType.
        /// Each value is read through the GetValue extension as the matching property type.
        /// </summary>
        public static StoreProductEditableRangeSetting Create(DataRow row)
        {
            return new StoreProductEditableRangeSetting
            {
                Id = row.GetValue<long>("id"),
                UserId = row.GetValue<int>("userId"),
                Uid = row.GetValue<long>("uid"),
                EntityType = row.GetValue<string>("entityType"),
                EntityKey = row.GetValue<long>("entityKey"),
                IncludeType = row.GetValue<short>("includeType")
            };
        }
    }
}
