/*
 * Chooses the detail template for a RechargeDetailViewModel from its Type. PrePaidCard and
 * ShoppingCard share "CardDetail", PassProduct uses "PassProductDetail" and GiftPackage uses
 * "GiftPackageDetail". Any other Type, any other item class, and null all return null, so no
 * template is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Events;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using PosTouch.ViewModels.Customers.RechargeCard;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard
{
    /// <summary>
    /// 储值卡详情。
    /// </summary>
    internal class RechargeDetailContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (item is RechargeDetailViewModel)
            {
                RechargeDetailViewModel currentView = (RechargeDetailViewModel)item;
                // Example: an item whose Type is ShoppingCard takes this branch and gets
                // "CardDetail", the same template as a prepaid card.
                if (currentView.Type == RechargeType.PrePaidCard || currentView.Type == RechargeType.ShoppingCard)
                {
                    return element.FindResource("CardDetail") as DataTemplate;
                }
                else if (currentView.Type == RechargeType.PassProduct)
                {
                    return element.FindResource("PassProductDetail") as DataTemplate;
                }
                else if (currentView.Type == RechargeType.GiftPackage)
                {
                    return element.FindResource("GiftPackageDetail") as DataTemplate;
                }
            }
            // Also reached by detail items whose Type matches none of the branches above, such as
            // Card.
            return null;
        }
    }
}
