using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The cart's members that the coupon-batch split (CouponBatchTicketPolicy), the payment page memory and
    /// the restaurant payment read and clear.
    /// </summary>
    public partial class V_Ticket
    {
        /// <summary>
        /// The trade number of the order's payment in progress.
        /// </summary>
        public string OrderTradeNo { get; set; }

        /// <summary>
        /// The discount context the cart was last computed with (TicketConvert fills it from a saved ticket).
        /// </summary>
        public TicketDiscountContext DiscountContextSnapshot { get; set; }

        /// <summary>
        /// The payment steps taken on this cart, replayed by the payment page (PaymentPageMemory).
        /// </summary>
        public PaymentSnapshot PaymentSnapshot { get; set; }

        public decimal? TotalBusiDiscountMoney { get; set; }

        public decimal? TotalBusiMoney { get; set; }

        /// <summary>
        /// The coupons used on the cart (held orders' coupon costs merged in by the restaurant payment).
        /// </summary>
        public List<CouponDiscount> UsedCouponInfoList { get; set; }
    }

    public partial class UseCouponInfo
    {
        /// <summary>
        /// The pending amount of the line's coupon batch (stamped on every line of the batch).
        /// </summary>
        public decimal? CouponPendingAmount { get; set; }

        /// <summary>
        /// The payment uids of the line's coupon batch.
        /// </summary>
        public List<long> CouponPaymentUids { get; set; }
    }
}
