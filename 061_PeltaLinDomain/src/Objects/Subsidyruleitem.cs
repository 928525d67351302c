/*
 * Describes one setting of a subsidy rule, pairing rule keys with customer-side keys for user,
 * category and department, and builds it from a DataRow. Create copies six columns through the
 * typed GetValue extension with no further logic.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 补贴规则-设置信息
    /// </summary>
    [Serializable]
    public class Subsidyruleitem
    {
        /// <summary>
        /// id
        /// </summary>
        public long? id { get; set; }
        /// <summary>
        /// 补贴规则userId
        /// </summary>
        public long ruleUserId { get; set; }
        /// <summary>
        /// 补贴规则usId
        /// </summary>
        public long ruleUid { get; set; }
        /// <summary>
        /// 客户userId
        /// </summary>
        public long customerUserId { get; set; }
        /// <summary>
        /// 分类uid
        /// </summary>
        public long customerCategoryUid { get; set; }
        /// <summary>
        /// 部门uid（预留，暂不生效）
        /// </summary>
        public long departmentUid { get; set; }

        /// <summary>
        /// Only id is read as a nullable type, so it alone can carry a database null through; the
        /// column strings must match the row's column names exactly.
        /// </summary>
        public static Subsidyruleitem Create(DataRow row)
        {
            var data = new Subsidyruleitem()
            {
                id = row.GetValue<long?>("id"),
                ruleUserId = row.GetValue<long>("ruleUserId"),
                ruleUid = row.GetValue<long>("ruleUid"),
                customerUserId = row.GetValue<long>("customerUserId"),
                customerCategoryUid = row.GetValue<long>("customerCategoryUid"),
                departmentUid = row.GetValue<long>("departmentUid")
            };
            return data;
        }

    }
}
