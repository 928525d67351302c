/*
 * Template selector for customer ticket or recharge history items that returns null for every
 * item, including CustomerHistoryViewModel, so no template is chosen and WPF uses its default item
 * presentation.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Customers;
using PosTouch.ViewModels.Customers.CustomerRecharge;

namespace PosTouch.Views.ChildViews.Customers.CustomerRecharge
{
    /// <summary>
    /// 购买小票和充值历史模板
    /// </summary>
    public class CustomerTicketOrRechargeTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (item is CustomerHistoryViewModel)
            {
            }
            return null;
        }
    }

}
