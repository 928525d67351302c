/*
 * Extra payment data for a pending order: its cash coupon pay items, left null when none are set.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class PendingOrderPaymentOtherDatas
    {
        /// <summary>
        /// 现金券优惠，如有
        /// </summary>
        public IEnumerable<TicketAddRequestModel.TicketCashCouponPayItem> ticketCashCouponPayItems { get; set; }
    }
}
