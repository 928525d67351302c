/*
 * Picks the data template for a privilege card list item, choosing by the item's Type first and by
 * its Status only when Type is not 1, 2 or 3; template keys are looked up from the container's
 * resources.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.CustomerModule.ViewModels;

namespace PeltaLin.CustomerModule.Views
{
    public class CustomerPrivilegeCardStatusTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is CustomerPrivilegeCardItemViewModel)
            {
                CustomerPrivilegeCardItemViewModel privilegeCardViewModel = item as CustomerPrivilegeCardItemViewModel;
                FrameworkElement element = container as FrameworkElement;

                // Type wins over Status: a Type 1 card whose Status is Expire still gets "Extend",
                // and only a card of another Type reaches the status checks below.
                if (privilegeCardViewModel.Type == 1)
                    return element.FindResource("Extend") as DataTemplate;
                if (privilegeCardViewModel.Type == 2)
                    return element.FindResource("Refund") as DataTemplate;
                if (privilegeCardViewModel.Type == 3)
                    return element.FindResource("ShengKa") as DataTemplate;

                if (privilegeCardViewModel.Status == CardStatus.Default)
                    return element.FindResource("ShiYong") as DataTemplate;

                if (privilegeCardViewModel.Status == CardStatus.Expire)
                    return element.FindResource("YiGuoQi") as DataTemplate;
                
            }

            // Any other item, or a card matching no Type or Status case here, yields null.
            return null;
            
        }
    }
}
