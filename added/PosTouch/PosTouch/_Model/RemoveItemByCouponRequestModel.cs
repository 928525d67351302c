using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    /// <summary>
    /// What the coupon scan's reversal (CouponProductInput.RemoveItemByCoupon) takes back: the
    /// coupons removed (one product unit or combo each, all of one coupon), the coupons returned
    /// to the cart's list, the consume batch they were used under and the window the editors open
    /// over. Held in no part; written from that method.
    /// </summary>
    public class RemoveItemByCouponRequestModel
    {
        public BaseWindowOwner Owner { get; set; }

        public long ConsumeBatchUid { get; set; }

        public IEnumerable<PromotionCoupon> RemoveCoupons { get; set; }

        public IEnumerable<PromotionCoupon> Coupons { get; set; }
    }
}
