/*
 * Records who consumed a coupon, when, in which batch and the paid and unpaid amounts;
 * BuildPendingOrderCouponCost copies these into a pending-order cost.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [System.Serializable]
    public class PeltaLinCouponUsedInfo
    {


        public long CashierUid { get; set; }


        public DateTime ConsumeDate { get; set; }

        public long ConsumeBatchId { get; set; }

        /// <summary>
        /// 可以为0，为0是卡券异常打印小票处理就为0
        /// </summary>
        public decimal UnpaidAmount { get; set; }

        /// <summary>
        /// 可以为0，为0是卡券异常打印小票处理就为0
        /// </summary>
        public decimal PaidAmount { get; set; }
    }
}
