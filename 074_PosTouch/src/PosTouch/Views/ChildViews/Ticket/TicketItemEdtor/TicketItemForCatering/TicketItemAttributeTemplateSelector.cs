/*
 * Chooses the data template for a catering ticket item's attribute area. A
 * TicketItemForRetailItemViewModel whose wrapped ViewModel is a ProductAttributeViewModel gets the
 * ProductAttributeViewForCatering resource, and anything else gets an empty template.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using PosTouch.ViewModels.Ticket.TicketItemForRetail;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForCatering
{
    public class TicketItemAttributeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            TicketItemForRetailItemViewModel retailItem = item as TicketItemForRetailItemViewModel;
            if (retailItem != null)
            {
                IViewModel viewModel = retailItem.ViewModel;
                // FindResource searches upward from the container element, so the key must be
                // reachable from where the item is shown.
                if (viewModel is PosTouch.ViewModels.TicketViewModels.ProductAttributeViewModel)
                    return element.FindResource("ProductAttributeViewForCatering") as DataTemplate;
                // An empty DataTemplate renders nothing for the item instead of leaving WPF to use
                // a default presentation.
                return new DataTemplate();
            }
            else
                return new DataTemplate();
        }
    }
}
