/*
 * Picks a data template for each coupon item by its view-model type, looking the template up as a
 * resource from the item's container. Third-party coupons and third-party payment coupons each get
 * their own template, and every other item gets the promotion template.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.PaymentModule.ViewModel.OrderOperate.Coupon;

namespace PeltaLin.PaymentModule.Views
{
    public class CouponItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(
            object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            if (item is ThridCouponItemViewModel)
            {
                return element.FindResource("ThirdCouponItemDataTemplate") as DataTemplate;
            }
            else if (item is ThridPaymentCouponItemViewModel)
            {
                return element.FindResource("ThridPaymentCouponItemDataTemplate") as DataTemplate;
            }
            else
            {
                // Any other item falls through to here, including null.
                return element.FindResource("PromotionCouponItemDataTemplate") as DataTemplate;
            }
        }
    }
}
