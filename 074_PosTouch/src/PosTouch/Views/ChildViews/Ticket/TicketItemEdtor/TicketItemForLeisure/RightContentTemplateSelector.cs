/*
 * Chooses the right-hand template in the leisure ticket item editor. A
 * TicketItemGuiderItemViewModel gets the RightView resource, and every other item gets no
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure
{
    public class RightContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement objImgControl = container as FrameworkElement;

            if (item is TicketItemGuiderItemViewModel)
                return objImgControl.FindResource("RightView") as DataTemplate;
            // With a null template, WPF falls back to its default display for the item.
            return null;
        }
    }
}
