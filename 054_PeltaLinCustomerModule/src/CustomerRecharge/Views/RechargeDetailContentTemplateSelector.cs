/*
 * Chooses the detail DataTemplate for a RechargeDetailViewModel from its recharge Type, looking
 * each template up by resource key from the container.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.Domain.Events;

namespace PeltaLin.CustomerModule.CustomerRecharge.Views
{
    class RechargeDetailContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches this element, then its ancestors, then application resources,
            // and throws if the key is not found.
            var element = container as FrameworkElement;
            if (item is RechargeDetailViewModel viewModel)
            {
                // Card and ShoppingCard recharges share the CardDetail template.
                if (viewModel.Type == RechargeType.Card || viewModel.Type == RechargeType.ShoppingCard)
                {
                    return element.FindResource("CardDetail") as DataTemplate;
                }
                else if (viewModel.Type == RechargeType.PassProduct)
                {
                    return element.FindResource("PassProductDetail") as DataTemplate;
                }
                else if (viewModel.Type == RechargeType.GiftPackage)
                {
                    return element.FindResource("GiftPackageDetail") as DataTemplate;
                }
            }
            // Any other item type or recharge type gets null, so this selector supplies no
            // template for it.
            return null;
        }
    }
}
