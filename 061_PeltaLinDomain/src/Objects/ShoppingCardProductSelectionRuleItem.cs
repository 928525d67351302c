/*
 * Holds one entry of a shopping card product selection rule: it names an entity by a type string
 * and a key, and carries an integer include type. Create builds it from a DataRow, using 0 as the
 * default for numeric columns and null for EntityType.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ShoppingCardProductSelectionRuleItem
    {
        public long Uid { get; set; }
        public long UserId { get; set; }
        public long ProductSelectionRuleUid { get; set; }
        public string EntityType { get; set; }
        public long EntityKey { get; set; }
        public int IncludeType { get; set; }

        public static ShoppingCardProductSelectionRuleItem Create(DataRow row)
        {
            return new ShoppingCardProductSelectionRuleItem
            {
                Uid = row.GetValue<long>("uid", 0L),
                UserId = row.GetValue<long>("userId", 0L),
                ProductSelectionRuleUid = row.GetValue<long>("productSelectionRuleUid", 0L),
                EntityType = row.GetValue<string>("entityType", null),
                EntityKey = row.GetValue<long>("entityKey", 0L),
                IncludeType = row.GetValue<int>("includeType", 0),
            };
        }
    }
}
