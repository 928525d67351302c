/*
 * Picks the left-side template for a catering ticket item by inspecting the ViewModel wrapped in a
 * TicketItemForRetailItemViewModel. A guider view model maps to
 * TicketItemLeftGuiderViewForCatering, and a size view model maps to
 * ProductSizeAllViewForCatering.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using PosTouch.ViewModels.Ticket.TicketItemForRetail;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForCatering
{
    public class TicketItemLeftContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            TicketItemForRetailItemViewModel retailItem = item as TicketItemForRetailItemViewModel;
            if (retailItem != null)
            {
                IViewModel viewModel = retailItem.ViewModel;
                // The type checks run in this order, so a view model matching both types would get
                // the guider template.
                if (viewModel is PosTouch.ViewModels.TicketViewModels.TicketItemGuiderViewModel)
                    return element.FindResource("TicketItemLeftGuiderViewForCatering") as DataTemplate;
                else if (viewModel is PosTouch.ViewModels.TicketViewModels.ProductSizeAllViewModel)
                    return element.FindResource("ProductSizeAllViewForCatering") as DataTemplate;
                // Other wrapped view models, and items that are not retail item view models, get
                // an empty template that shows nothing.
                return new DataTemplate();
            }
            else
                return new DataTemplate();


        }
    }
}
