/*
 * Chooses the card-sale template for an item by its view model class, and for cards and pass
 * products also by Type and IsSearch. The checks run in order and the first match wins. A
 * RechargeCardItemViewModel whose Type and IsSearch match no branch falls through to the later
 * class checks, and an item that matches nothing ends at null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using PosTouch.ViewModels.Customers.RechargeCard;
using PeltaLin.Domain.Events;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard
{
    /// <summary>
    /// 会员售卡类型模板。
    /// </summary>
    internal class RechargeTypeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (item is RechargeCardItemViewModel)
            {
                var rechargeCardItemViewModel = (RechargeCardItemViewModel)item;
                // Only PrePaidCard has a search variant. A PrePaidCard with IsSearch false matches
                // none of these branches, so it does not get "Card".
                if (rechargeCardItemViewModel.Type == RechargeType.PrePaidCard && rechargeCardItemViewModel.IsSearch)
                    return element.FindResource("CardSearch") as DataTemplate;
                else if (rechargeCardItemViewModel.Type == RechargeType.Card)
                    return element.FindResource("Card") as DataTemplate;
                else if (rechargeCardItemViewModel.Type == RechargeType.ShoppingCard)
                    return element.FindResource("ShoppingCard") as DataTemplate;
            }

            if (item is PassProductItemViewModel)
            {
                var passProductItemViewModel = (PassProductItemViewModel)item;
                // Every PassProductItemViewModel gets a template: the search form only when Type
                // is PassProduct and IsSearch is true, and "PassProduct" otherwise.
                if (passProductItemViewModel.Type == RechargeType.PassProduct && passProductItemViewModel.IsSearch)
                    return element.FindResource("PassProductSearch") as DataTemplate;
                else
                    return element.FindResource("PassProduct") as DataTemplate;
            }
            else if (item is GiftPackageItemViewModel)
            {
                return element.FindResource("GiftPackage") as DataTemplate;
            }
            else if (item is PrivilegeCardRuleViewModel)
            {
                return element.FindResource("PrivilegeCard") as DataTemplate;
            }
            // Reached for null, for item classes not tested above, and for card items whose Type
            // and IsSearch match no branch.
            return null;
        }
    }
}
