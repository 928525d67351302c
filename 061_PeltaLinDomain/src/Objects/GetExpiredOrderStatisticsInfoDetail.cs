using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 余额到期会员是否正常还款为空统计信息
    /// </summary>
    [Serializable]
    public class GetExpiredOrderStatisticsInfoDetail
    {
        /// <summary>
        /// 余额到期会员是否正常还款为空统计信息
        /// </summary>
        public int expiredNoRefundDebtSubjectCount { get; set; }

        /// <summary>
        /// 余额到期会员是否正常还款订单数
        /// </summary>
        public int expiredNoRefundOrderCount { get; set; }

        /// <summary>
        /// 余额到期会员是否正常还款金额
        /// </summary>
        public decimal expiredNoRefundMoney { get; set; }
    }
}
