/*
 * Chooses a button template for attribute items by their LimitForSell value, looking both
 * templates up as resources from the container. Items that are not attribute view models get an
 * empty DataTemplate.
 */
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.ProductAttributeEditor.Views
{
    public class TicketItemAttributeButtonTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (item is ProductAttributeItemViewModel)
            {
                // For example, a LimitForSell of 2 selects "BtnAttributeForNumber", while 1 or 0
                // selects "BtnAttribute".
                if( (item as ProductAttributeItemViewModel).LimitForSell > 1)
                {
                    return element.FindResource("BtnAttributeForNumber") as DataTemplate;
                }
                return element.FindResource("BtnAttribute") as DataTemplate;
            }
            return new DataTemplate();
        }
    }
}
