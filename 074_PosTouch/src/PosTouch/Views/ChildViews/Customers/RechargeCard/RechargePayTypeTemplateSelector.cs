/*
 * Chooses the recharge payment template: items that are RechargeCardPayViewModel get
 * "RechargeForCardOrShoppingCard", and every other item, including null, gets "RechargePay".
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Customers.RechargeCard;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard
{
    /// <summary>
    /// 充值支付。
    /// </summary>
    internal class RechargePayTypeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            FrameworkElement element = container as FrameworkElement;

            if (item is RechargeCardPayViewModel)
            {
                //充值购物卡或者充值会员卡
                return element.FindResource("RechargeForCardOrShoppingCard") as DataTemplate;
            }
            else
            {
                return element.FindResource("RechargePay") as DataTemplate;
            }
        }
    }
}
