/*
 * Records one reversal of a sales ticket: ticket UID, cashier UID, time and remark. The
 * parameterless constructor leaves every property at its default (0, DateTime.MinValue, null). The
 * four-argument one assigns each as given, without checks.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class ReverseLog
    {
        public ReverseLog()
        {
        }

        public ReverseLog(long ticketUId, long cashierUId, DateTime reverseTime, string remark)
        {
            TicketUId = ticketUId;
            CashierUId = cashierUId;
            ReverseTime = reverseTime;
            Remark = remark;
        }

        /// <summary>
        /// 销售单UID
        /// </summary>
        public long TicketUId { get; set; }

        /// <summary>
        /// 收银员UID
        /// </summary>
        public long CashierUId { get; set; }

        /// <summary>
        /// 冲正时间
        /// </summary>
        public DateTime ReverseTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

    }
}
