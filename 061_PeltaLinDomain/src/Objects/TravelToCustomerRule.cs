/*
 * Holds one travel-agency rule, built from a database row by Create. Create reads each column
 * through GetValue. It turns the pointTransferRuleParam text into a PointTransferRuleParam object
 * with the Newtonsoft-based ToObject extension. TicketInviteInfo stays as raw text.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class TravelToCustomerRule
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 业务的用户Uid
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 激活状态
        /// </summary>
        public int Enabled { get; set; }

        /// <summary>
        /// 旅行社返现规则
        /// </summary>
        public int PointTransferRule { get; set; }

        /// <summary>
        /// 旅行
        /// </summary>
        public PointTransferRuleParam PointTransferRuleParam { get; set; }

        /// <summary>
        /// 导入账单序列号集合
        /// </summary>
        public string TicketInviteInfo { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 系统更新时间
        /// </summary>
        public DateTime SysUpdatedDateTime { get; set; }

        /// <summary>
        /// Internal, so only this assembly builds rules from rows. The column names differ from the
        /// property names in casing, for example createDatetime for CreateDateTime, so a renamed
        /// column must be changed here too.
        /// </summary>
        internal static TravelToCustomerRule Create(DataRow row)
        {
            return new TravelToCustomerRule()
            {
                Id = row.GetValue<Int64>("id"),
                UserId = row.GetValue<Int64>("userId"),
                Enabled = row.GetValue<int>("enabled"),
                PointTransferRule = row.GetValue<int>("pointTransferRule"),
                PointTransferRuleParam = row.GetValue<string>("pointTransferRuleParam").ToObject<PointTransferRuleParam>(),
                TicketInviteInfo = row.GetValue<string>("ticketInviteInfo"),
                CreateDateTime = row.GetValue<DateTime>("createDatetime"),
                SysUpdatedDateTime = row.GetValue<DateTime>("sysUpdatedDatetime"),
            };
        }
    }

    /// <summary>
    /// amount and point are kept as strings, so any arithmetic on them needs parsing by the caller.
    /// </summary>
    [Serializable]
    public class PointTransferRuleParam
    {
        public string amount { get; set; }
        public string point { get; set; }
    }
}
