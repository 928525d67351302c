/*
 * Picks a button data template for product attribute items by their sell limit, looking both
 * templates up as resources from the container element.
 */
using System.Windows.Controls;
using System.Windows;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForCatering
{
    public class TicketItemAttributeButtonTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (item is ProductAttributeItemViewModel)
            {
                // A LimitForSell of 3 selects BtnAttributeForNumber, while 0 or below selects
                // BtnAttribute; items of any other type get an empty template.
                if ( (item as ProductAttributeItemViewModel).LimitForSell > 0)
                    return element.FindResource("BtnAttributeForNumber") as DataTemplate;
                return element.FindResource("BtnAttribute") as DataTemplate;
            }
            return new DataTemplate();
        }
    }
}
