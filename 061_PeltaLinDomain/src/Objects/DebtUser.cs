using System;

namespace PeltaLin.Domain.Objects
{
    public class DebtUser
    {
        public long Id { get; set; }
        /// <summary>
        /// 欠款账户账套id
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 额度
        /// </summary>
        public decimal CreditLimit { get; set; }
        /// <summary>
        /// 欠账金额
        /// </summary>
        public decimal AmountInArrear { get; set; }
        /// <summary>
        /// Stored as an int flag rather than a bool, matching the stored column.
        /// </summary>
        public int Enable { get; set; }
        /// <summary>
        /// 系统创建时间
        /// </summary>
        public DateTime SysCreateTime { get; set; }
        /// <summary>
        /// 系统修改时间
        /// </summary>
        public DateTime SysUpdateTime { get; set; }
        /// <summary>
        /// 每月定时提醒时间 HH:mm 字符串
        /// </summary>
        public string MonthRemindTime { get; set; }
        /// <summary>
        /// 每天定时提醒时间 HH:mm 字符串
        /// </summary>
        public string DayRemindTime { get; set; }
    }
}
