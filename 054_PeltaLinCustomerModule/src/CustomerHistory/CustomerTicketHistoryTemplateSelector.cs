/*
 * Chooses the ticket history row template by industry version.
 */
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public class CustomerTicketHistoryTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The item is ignored: the Leisure version gets the leisure template and every other
        /// version gets the default. Lookup starts at the container, which is assumed to be a
        /// FrameworkElement.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                return element.FindResource("HistoryTicketsForLeisureTemplate") as DataTemplate;

            return element.FindResource("HistoryTicketsTemplate") as DataTemplate;
        }
    }
}
