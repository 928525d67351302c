/*
 * Picks the left-panel data template for a ticket item wrapper by testing the type of the view
 * model it carries and returning the matching named resource from the container. The tests run in
 * a fixed order and the first match wins, so a view model type that derives from an earlier-listed
 * type gets that earlier template. Reminder view models split on their IsReminder flag between two
 * templates. Unknown view models, and items that are not wrappers, fall back to the guider
 * template.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.TicketViewModels;
using System.Windows;
using System.Windows.Controls;

using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using TicketItemForRetailViewModel = PosTouch.ViewModels.TicketViewModels.TicketItemForRetail.TicketItemForRetailViewModel;
using TicketItemForRetailItemViewModel = PosTouch.ViewModels.Ticket.TicketItemForRetail.TicketItemForRetailItemViewModel;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.NewTicketItemEditor {
    public class TicketItemLeftContentTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            FrameworkElement element = container as FrameworkElement;
            TicketItemForRetailItemViewModel guider = item as TicketItemForRetailItemViewModel;
            if (guider != null) {
                // The choice depends on the wrapped view model, not on the wrapper type itself.
                IViewModel viewModel = guider.ViewModel;
                if (viewModel is DQOrderProductDiscount) return element.FindResource("DQOrderProductDiscountView") as DataTemplate;
                if (viewModel is TicketItemGuiderViewModel) return element.FindResource("TicketItemLeftGuiderView") as DataTemplate;
                if (viewModel is TicketItemGuiderMultiSelectViewModel) return element.FindResource("TicketItemGuiderMultiSelectView") as DataTemplate;
                if (viewModel is TicketItemGuiderAndServicerMultiSelectViewModel) return element.FindResource("TicketItemGuiderAndServicerMultiSelectView") as DataTemplate;
                if (viewModel is ProductSizeAllViewModel) return element.FindResource("ProductSizeAllView") as DataTemplate;
                if (viewModel is ProductAttributeViewModel) return element.FindResource("ProductAttributeView") as DataTemplate;
                if (viewModel is TicketItemReminderViewModel) {
                    var reminder=viewModel as TicketItemReminderViewModel;
                    // With IsReminder false, the same reminder model is shown with the pet guider
                    // template instead.
                    if (reminder.IsReminder) return element.FindResource("TicketItemLeftReminderView") as DataTemplate;
                    return element.FindResource("TicketItemLeftGuiderForPetView") as DataTemplate;
                }
                if (viewModel is ProductMoreColorViewModel) return element.FindResource("ProductColorGroupView") as DataTemplate;
                if (viewModel is ProductMoreSizeViewModel) return element.FindResource("ProductSizeGroupView") as DataTemplate;
                return element.FindResource("TicketItemLeftGuiderView") as DataTemplate;
            }
            return element.FindResource("TicketItemLeftGuiderView") as DataTemplate;
        }
    }
}
