/*
 * Chooses the template for a recharge option item by its runtime type, looking each template up by
 * resource key from the container. The type tests run in order and the first match decides, which
 * matters if one item type derives from another.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.Domain.Events;

namespace PeltaLin.CustomerModule.CustomerRecharge.Views
{
    class RechargeTypeTemplateSelector :DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (item is ShoppingCardRechargeItemViewModel)
            {
                return element.FindResource("ShoppingCard") as DataTemplate;
            }
            else if (item is CardRechargeItemViewModel viewModel)
            {
                // A CardRechargeItemViewModel with Type CardAuthorize gets CardSearch, and Card
                // gets Card. Any other Type returns null here instead of falling through to the
                // later type checks.
                if(viewModel.Type == RechargeType.CardAuthorize)
                {
                    return element.FindResource("CardSearch") as DataTemplate;
                }
                else if (viewModel.Type == RechargeType.Card)
                {
                    return element.FindResource("Card") as DataTemplate;
                }
                return null;
            }
            else if (item is PassProductRechargeItem)
            {
                return element.FindResource("PassProduct") as DataTemplate;
            }
            else if (item is GiftPackageRechargeItemViewModel)
            {
                return element.FindResource("GiftPackage") as DataTemplate;
            }
            else if (item is PrivilegeCardRuleViewModel)
            {
                return element.FindResource("PrivilegeCard") as DataTemplate;
            }
            return null;
        }
    }
}
