using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Consumption totals for one customer, filled from the server. averageAmount and the other
    /// totals are sent as values and are not recomputed from each other here.
    /// </summary>
    [Serializable]
    public class CunsumeStatistics
    {
        #region 客户消费情况统计

        /// <summary>
        /// 此客户消费次数
        /// </summary>
        public int consumeTimes { get; set; }

        /// <summary>
        /// 此客户平均消费额
        /// </summary>
        public decimal averageAmount { get; set; }

        /// <summary>
        /// 此客户消费总额
        /// </summary>
        public decimal totalTicketAmount { get; set; }

        /// <summary>
        /// 此客户总支出
        /// </summary>
        public decimal totalPay { get; set; }

        /// <summary>
        /// 此客户总充值
        /// </summary>
        public decimal totalRecharge { get; set; }

        /// <summary>
        /// 此客户已使用余额
        /// </summary>
        public decimal usedRecharge { get; set; }

        /// <summary>
        /// 最近跟进时间
        /// </summary>
        public DateTime? latestFollowUpTime { get; set; }

        #endregion
    }
}
