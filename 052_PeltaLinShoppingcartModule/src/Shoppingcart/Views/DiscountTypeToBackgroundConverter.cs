/*
 * Maps a DiscountType value to the string name of a background brush for a WPF binding. Only the
 * forward direction works, since ConvertBack always throws.
 */
using System;
using System.Windows.Data;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public class DiscountTypeToBackgroundConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws if value is null or is not a boxed DiscountType.
            DiscountType type = (DiscountType)value;
            switch (type)
            {
                case DiscountType.NORMAL:
                case DiscountType.COUPON:
                    // Normal and coupon discounts get an empty name rather than a brush name.
                    return string.Empty;
                case DiscountType.GIFT:
                case DiscountType.COUPON_GIFT:
                    return "Gift_Brush";
                case DiscountType.PROMOTION:
                case DiscountType.ORDER:
                case DiscountType.WHOLE:
                case DiscountType.WHOLE_COMBINE:
                case DiscountType.PRODUCT_ORDER:
                case DiscountType.AMOUNT_COMBINE:
                case DiscountType.JOINT_COMBINE:
                case DiscountType.SUM_PROMOTION:
                case DiscountType.MEMBER_ORDER:
                case DiscountType.BASIC_PROMOTION:
                // Default shares this branch, so any enum value not listed here also gets
                // "Discount_Brush".
                default:
                    return "Discount_Brush";
                // Point consumption is the only type with its own brush name.
                case DiscountType.CONSUME_POINT:
                    return "CustomerPassProduct_Brush";
                // These separate cases return the same name as the default branch.
                case DiscountType.CUSTOMER_SINGLE:
                    return "Discount_Brush";
                case DiscountType.SECONDCOUNT_PROMOTION:
                    return "Discount_Brush";
                case DiscountType.BACK_CASH:
                    return "Discount_Brush";
                case DiscountType.EXCHANGE_WHOLE:
                case DiscountType.EXCHANGE_BASE:
                case DiscountType.ORDER_TICKET:
                    return "Discount_Brush";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any binding using this converter must not write back to the source, or it hits this
            // exception.
            throw new NotImplementedException();
        }
    }

}
