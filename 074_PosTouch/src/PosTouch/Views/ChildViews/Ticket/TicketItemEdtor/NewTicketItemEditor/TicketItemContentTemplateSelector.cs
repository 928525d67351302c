/*
 * Chooses the data template for a ticket item by looking up named resources from the container. An
 * item flagged for the old mode view gets the old-mode template. A catering item with at least one
 * product attribute group gets the catering template. Anything else, including objects that are
 * not retail ticket item view models, gets the default content template.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.TicketViewModels;
using System.Windows;
using System.Windows.Controls;
using TicketItemForRetailViewModel = PosTouch.ViewModels.TicketViewModels.TicketItemForRetail.TicketItemForRetailViewModel;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.NewTicketItemEditor {
    public class TicketItemContentTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            // FindResource searches this element, its ancestors and then the application resources
            // for each template key.
            FrameworkElement element = container as FrameworkElement;

            TicketItemForRetailViewModel ticketItem = item as TicketItemForRetailViewModel;
            if (ticketItem != null) {
                // The old-mode flag is checked first, so it wins even for a catering item that has
                // attribute groups.
                if (ticketItem.IsShowTicketItemOldModeView) {
                    return element.FindResource("TicketItemOldModeView") as DataTemplate;
                }
                // All conditions must hold: a catering item whose attribute group list is null or
                // empty falls through to the default template.
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering && ticketItem.ProductAttributeViewModel != null &&
                    ticketItem.ProductAttributeViewModel.ProductAttributeGroups != null &&
                    ticketItem.ProductAttributeViewModel.ProductAttributeGroups.Count > 0) {
                    return element.FindResource("ticketItemContentForCatering") as DataTemplate;
                }
                return element.FindResource("ticketItemContent") as DataTemplate;
            }
            return element.FindResource("ticketItemContent") as DataTemplate;
        }

    }
}
