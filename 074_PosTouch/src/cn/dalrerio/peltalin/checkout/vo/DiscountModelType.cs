/*
 * Serializable discount model types returned by DiscountRule, numbered implicitly from 0 in
 * declaration order, so the first member is 0 and packageFixedPrice is 18. Reordering or inserting
 * members changes the numeric value of every later member.
 */
using System;

namespace cn.dalrerio.peltalin.checkout.vo
{
    [Serializable]
    public enum DiscountModelType
    {
        CUSTOMER_POINT_EXCHANGE_PRODUCT_AND_MONEY_V2,
        CUSTOMER_POINT_EXCHANGE_PRODUCT_AND_MONEY,
        CUSTOMER_POINT_EXCHANGE_PRODUCT_V2,
        CUSTOMER_POINT_EXCHANGE_MONEY,
        PROMOTION_GIFT,
        PROMOTION_PRODUCT_REDEMPTION,
        PROMOTION_PRODUCT_REDEMPTION_WITH_OPTION_PACKAGE,
        PROMOTION_PRODUCT_DISCOUNT,
        PROMOTION_PRODUCT_HALF_PRICE,
        CUSTOMER_DISCOUNT,
        MANUAL_DISCOUNT,
        PROMOTION_COMBO,
        PROMOTION_CASH_BACK,
        CUSTOMER_PASS_PRODUCT_DISCOUNT,
        ENTIRE_DISCOUNT,
        ENTIRE_TOTAL_AMOUNT_DISCOUNT,
        PROMOTION_GRADIENT_DISCOUNT,
        SHIPPING_FEE,
        packageFixedPrice
    }
}
