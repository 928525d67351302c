/*
 * Kinds of extra information on a cart; the coupon item is zero, the default.
 */
namespace PeltaLin.Domain.Objects
{
    public enum ShoppingcartAdditionalInfoType
    {
        //优惠券的条目
        PeltaLinCouponItem = 0,

        //优惠券组的条目
        PeltaLinCouponGroupItem = 1,

        //起售限购
        MinSellQuantity = 2
    }
}
