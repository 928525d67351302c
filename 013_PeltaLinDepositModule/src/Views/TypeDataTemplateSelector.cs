/*
 * Chooses a data template for each list item, picking DepositLog items by their type and
 * DepositTicketItemViewModel items by their Status. It looks up the keyed templates from the
 * container's resources.
 */
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.DepositModule.Views
{
    public class TypeDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (item is DepositLog)
            {
                var log = item as DepositLog;
                // A type of 1 gets Add, 2 gets Pay, and every other value falls through to Refund.
                if (log.type == 1)
                {
                    return element.FindResource("Add") as DataTemplate; ;
                }
                else if (log.type == 2)
                {
                    return element.FindResource("Pay") as DataTemplate;
                }
                else
                {
                    return element.FindResource("Refund") as DataTemplate;
                }
            }
            else if (item is DepositTicketItemViewModel)
            {
                var ticket = item as DepositTicketItemViewModel;
                // Status 10 gets AddStatus, 20 gets PayStatus, and any other Status gets
                // RefundStatus.
                if (ticket.Status == 10)
                {
                    return element.FindResource("AddStatus") as DataTemplate;
                }
                else if (ticket.Status == 20)
                {
                    return element.FindResource("PayStatus") as DataTemplate;
                }
                else
                {
                    return element.FindResource("RefundStatus") as DataTemplate;
                }
            }
            // Any other item type gets null, which leaves WPF to pick the template by its usual
            // rules.
            return null;
        }
    }
}
