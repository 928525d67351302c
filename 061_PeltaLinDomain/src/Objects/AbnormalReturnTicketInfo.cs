/*
 * Holds one abnormal return record from a query result: the Uid and ticket number of the original
 * ticket, the error that was hit, how many retries were made and when the last one ran. Create
 * fills it from a DataRow.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 异常退货单信息
    /// </summary>
    public partial class AbnormalReturnTicketInfo
    {
        /// <summary>
        /// 被退货的原单Uid
        /// </summary>
        public long SourceTicketUid { get; set; }
        /// <summary>
        /// 关联的小票号
        /// </summary>
        public string TicketSn { get; set; }
        /// <summary>
        /// 异常状态
        /// 1-待重试
        /// 2-已重试成功
        /// 3-已废弃
        /// </summary>
        public int? AbnormalState { get; set; }
        /// <summary>
        /// 异常原因
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// 重试次数
        /// </summary>
        public int? RetryCount { get; set; }
        /// <summary>
        /// 最后重试时间
        /// </summary>
        public DateTime? LastRetryTime { get; set; }

        /// <summary>
        /// Maps one row by column name. State, retry count and last retry time use GetNullableValue
        /// so they can stay null, while the Uid, ticket number and message use GetValue.
        /// </summary>
        internal static AbnormalReturnTicketInfo Create(DataRow row)
        {
            return new AbnormalReturnTicketInfo
            {
                SourceTicketUid = row.GetValue<long>("sourceTicketUid"),
                TicketSn = row.GetValue<string>("ticketSn"),
                AbnormalState = row.GetNullableValue<int>("abnormalState"),
                ErrorMessage = row.GetValue<string>("errorMessage"),
                RetryCount = row.GetNullableValue<int>("retryCount"),
                LastRetryTime = row.GetNullableValue<DateTime>("lastRetryTime"),
            };
        }
    }
}
