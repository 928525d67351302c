using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public partial class ThirdPartyCouponProductInfoV2
    {
        /// <summary>
        /// Tells whether a product line sent to the coupon service still stands as it was sent: the
        /// same line and product, quantity and receivable amounts (the coupon payment asks the
        /// service again when the order's lines or prices changed).
        /// </summary>
        public class ThirdPartyCouponProductInfoV2PriceChangedEqualityComparer : IEqualityComparer<ThirdPartyCouponProductInfoV2>
        {
            public bool Equals(ThirdPartyCouponProductInfoV2 x, ThirdPartyCouponProductInfoV2 y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return x.businessUid == y.businessUid
                    && x.batchAddUid == y.batchAddUid
                    && x.productUid == y.productUid
                    && x.quantity == y.quantity
                    && x.shouldReceivedMoney == y.shouldReceivedMoney
                    && x.shouldReceivedMoneyWithTaste == y.shouldReceivedMoneyWithTaste
                    && x.promotionComboGroupUid == y.promotionComboGroupUid
                    && x.promotionComboGroupQuantity == y.promotionComboGroupQuantity;
            }

            public int GetHashCode(ThirdPartyCouponProductInfoV2 obj)
            {
                if (obj == null)
                {
                    return 0;
                }
                return obj.businessUid.GetHashCode() ^ obj.productUid.GetHashCode() ^ obj.quantity.GetHashCode();
            }
        }
    }
}
