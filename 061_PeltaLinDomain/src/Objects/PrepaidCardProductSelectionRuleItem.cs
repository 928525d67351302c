/*
 * Represents one applicable-scope entry linked to a prepaid card rule through RuleUid. The entry
 * names a target entity by type and key and carries an include type. Create copies the uid,
 * ruleUid, entityType, entityKey and includeType columns from a DataRow.
 */
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 储值卡适用范围-单个规则关联的单个适用范围表
    /// </summary>
    public class PrepaidCardProductSelectionRuleItem
    {
        public long Uid { get; set; }

        /// <summary>
        /// 储值卡适用范围-规则UID
        /// </summary>
        public long RuleUid { get; set; }

        /// <summary>
        /// A string type paired with the numeric EntityKey identifies the target entity.
        /// </summary>
        public string EntityType { get; set; }

        public long EntityKey { get; set; }

        /// <summary>
        /// 包含类型，目前均为1，后续可以排除特定单品或指定单品
        /// 包含类型(0-排除、1-包含)
        /// </summary>
        public int IncludeType { get; set; }

        /// <summary>
        /// The column names start lowercase while the properties are Pascal case; each property's
        /// name maps to one column here.
        /// </summary>
        internal static PrepaidCardProductSelectionRuleItem Create(DataRow row)
        {
            var obj = new PrepaidCardProductSelectionRuleItem()
            {
                EntityKey = row.GetValue<long>("entityKey"),
                EntityType = row.GetValue<string>("entityType"),
                IncludeType = row.GetValue<int>("includeType"),
                RuleUid = row.GetValue<long>("ruleUid"),
                Uid = row.GetValue<long>("uid")
            };

            return obj;
        }
    }
}
