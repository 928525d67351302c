/*
 * Represents one subsidy applied to an order ticket: which rule, its type, the subsidy amount and
 * when it happened. Create fills all seven properties from a DataRow through the typed GetValue
 * extension; unlike the rule classes, id is not nullable here.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    ///消费补贴记录
    /// </summary>
    [Serializable]
    public class Subsidyticket
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public long ticketUid { get; set; }
        /// <summary>
        /// 补贴规则uid
        /// </summary>
        public long subsidyRuleUid { get; set; }
        /// <summary>
        /// 补贴规则userId
        /// </summary>
        public long subsidyRuleUserId { get; set; }
        /// <summary>
        /// 补贴额度
        /// </summary>
        public decimal subsidyAmount { get; set; }
        /// <summary>
        /// 补贴类型1次数2额度
        /// </summary>
        public int subsidyRuleType { get; set; }
        /// <summary>
        /// 补贴时间
        /// </summary>
        public DateTime subsidyDateTime { get; set; }

        /// <summary>
        /// The strings passed to GetValue are the only link between row columns and properties, so
        /// renaming a column requires changing the matching string here.
        /// </summary>
        public static Subsidyticket Create(DataRow row)
        {
            var data = new Subsidyticket()
            {
                id = row.GetValue<long>("id"),
                ticketUid = row.GetValue<long>("ticketUid"),
                subsidyRuleUid = row.GetValue<long>("subsidyRuleUid"),
                subsidyRuleUserId = row.GetValue<long>("subsidyRuleUserId"),
                subsidyAmount = row.GetValue<decimal>("subsidyAmount"),
                subsidyRuleType = row.GetValue<int>("subsidyRuleType"),
                subsidyDateTime = row.GetValue<DateTime>("subsidyDateTime")
            };
            return data;
        }

    }
}
