/*
 * Describes one item within a privilege card definition. It is linked to its parent by cardRuleUid
 * and cardRuleUserId and to a target by targetRuleUid and targetRuleUserId, carries its own
 * validity and price, and is built from a DataRow.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 会员卡定义项目
    /// </summary>
    [Serializable]
    public class PrivilegeCardRuleItem
    {
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 父级UID
        /// </summary>
        public long cardRuleUid { get; set; }

        /// <summary>
        /// 父级ID
        /// </summary>
        public long cardRuleUserId { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public long targetRuleUserId { get; set; }

        /// <summary>
        /// 项目UID
        /// </summary>
        public long targetRuleUid { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string targetRuleName { get; set; }

        /// <summary>
        /// 有效期开始日期
        /// </summary>
        public DateTime? avaliableBeginTime { get; set; }

        /// <summary>
        /// 有效期结束日期
        /// </summary>
        public DateTime? avaliableEndTime { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int enable { get; set; }

        /// <summary>
        /// 有效类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 有效天数
        /// </summary>
        public int avaliableDays { get; set; }

        /// <summary>
        /// 有效价格
        /// </summary>
        public decimal avaliablePrice { get; set; }

        /// <summary>
        /// Uses the same row-to-object pattern as PrivilegeCardRule.Creat; column names must match
        /// the strings here exactly.
        /// </summary>
        public static PrivilegeCardRuleItem Creat(DataRow row)
        {
            // Unlike PrivilegeCardRule, enable here is a non-nullable int read with GetValue<int>
            // and 0, so code handling both classes must treat it as int here and int? there. Only
            // the two dates use GetNullableValue.
            return new PrivilegeCardRuleItem
            {
                id = row.GetValue("id", 0L),
                cardRuleUid = row.GetValue("cardRuleUid", 0L),
                cardRuleUserId = row.GetValue("cardRuleUserId", 0L),
                targetRuleUserId = row.GetValue("targetRuleUserId", 0L),
                targetRuleUid = row.GetValue("targetRuleUid", 0L),
                targetRuleName = row.GetValue<string>("targetRuleName", null, null),
                avaliableBeginTime = row.GetNullableValue<DateTime>("avaliableBeginTime", null, null),
                avaliableEndTime = row.GetNullableValue<DateTime>("avaliableEndTime", null, null),
                enable = row.GetValue<int>("enable", 0, null),
                type = row.GetValue<int>("type", 0, null),
                avaliableDays = row.GetValue<int>("avaliableDays", 0, null),
                avaliablePrice = row.GetValue<decimal>("avaliablePrice", 0m, null)
            };
        }
    }
}
