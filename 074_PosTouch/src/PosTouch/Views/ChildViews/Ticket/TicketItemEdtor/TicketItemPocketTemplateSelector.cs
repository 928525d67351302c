/*
 * Chooses the DataTemplate for each pocket entry in the ticket item editor. The add-pocket view
 * model gets the AddPocket resource, and every other item gets NormalPocket, both looked up from
 * the container element.
 */
using PosTouch.ViewModels.TicketViewModels;

using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor
{
    public class TicketItemPocketTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var elment = container as FrameworkElement;
            if (item is TicketItemPocketAddItemViewModel)
                return elment.FindResource("AddPocket") as DataTemplate;
            else
                return elment.FindResource("NormalPocket") as DataTemplate;
        }
    }
}
