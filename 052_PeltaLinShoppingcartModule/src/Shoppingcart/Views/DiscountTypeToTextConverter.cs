/*
 * A one-way WPF binding converter that turns a DiscountType into a short localized tag for a cart
 * line. Many discount kinds share one tag. Values that are not listed fall back to the same tag as
 * the discount group.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public class DiscountTypeToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs a boxed DiscountType. A null value throws NullReferenceException, and
            // any other type throws InvalidCastException.
            DiscountType discountType = (DiscountType)value;
            switch (discountType)
            {
                // Normal pricing and the two automatic full-shuffling kinds show no tag. The
                // result is an empty string, not null.
                case DiscountType.NORMAL:
                case DiscountType.AUTO_FULL_SHUFFLING:
                case DiscountType.AUTO_FULL_SHUFFLING_FOR_QUANTITY:
                    return string.Empty;
                case DiscountType.FREE_GIFT:
                case DiscountType.FULL_AMOUNT_FREE_GIFT:
                    return "赠品".Localize();
                // All ten of these kinds share one tag. The default branch below returns the same
                // tag.
                case DiscountType.GROSS_PROFIT:
                case DiscountType.PRICE_GROSS_PROFIT:
                case DiscountType.FULL_AMOUNT_DISCOUNT:
                case DiscountType.FULL_QUANTITY_DISCOUNT:
                case DiscountType.FULL_AMOUNT_AMOUNT_DISCOUNT:
                case DiscountType.SAMARTY_AMOUNT_DISCOUNT:
                case DiscountType.SAMARTY_QUANTITY_DISCOUNT:
                case DiscountType.BUCKLE_HAND:
                case DiscountType.PROMOTION_COMBINE:
                case DiscountType.COMBINE_DISCOUNT:
                    return "折扣".Localize();
                case DiscountType.TIMES_PAY:
                    return "次卡".Localize();
                case DiscountType.BARTER:
                    return "换购".Localize();
                case DiscountType.SAMARTY_MEAL_FEE:
                    return "餐标".Localize();
                case DiscountType.CASH_BACK:
                    return "返现".Localize();
                // Three point-based kinds share a single exchange tag.
                case DiscountType.POINT_EXCHANGE:
                case DiscountType.PROMOTION_POINT:
                case DiscountType.POINT_EXPOINT_COMBINE_EXCHANGERCHANGE:
                    return "积分兑换".Localize();
                // Any enum value not listed above, including a newly added member, is shown with
                // the discount tag rather than an empty one.
                default:
                    return "折扣".Localize();
            }
        }

        /// <summary>
        /// The converter is one-way only. A TwoWay or OneWayToSource binding that calls this
        /// throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
