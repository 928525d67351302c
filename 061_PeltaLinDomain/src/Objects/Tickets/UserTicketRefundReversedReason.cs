/*
 * Refund reason record that Create builds from a DataRow by reading its uid, userId, enable and
 * content columns through GetValue.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects.Tickets
{
    public class UserTicketRefundReversedReason
    {
        /// <summary>
        /// 假主键
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 归属用户柚子号
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 退单原因内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 当前配置是否启用
        /// </summary>
        public int enable { get; set; }

        public static UserTicketRefundReversedReason Create(System.Data.DataRow row)
        {
            // uid, userId and enable pass 0 as their default argument; content passes no default.
            UserTicketRefundReversedReason item = new UserTicketRefundReversedReason()
            {
                uid = row.GetValue<long>("uid", 0),
                userId = row.GetValue<long>("userId", 0),
                enable = row.GetValue<int>("enable", 0),
                content = row.GetValue<string>("content"),
            };
            return item;
        }
    }
}
