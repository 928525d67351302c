/*
 * Defines an attached string property named Status with an empty-string default that can be set on
 * any DependencyObject. SetStatus and GetStatus are the accessor pair that WPF uses to read and
 * write it from markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure
{
    public class GuiderButtonExtension : DependencyObject
    {
        public static readonly DependencyProperty StatusProperty = DependencyProperty.RegisterAttached(
            "Status", typeof(string), typeof(GuiderButtonExtension), new PropertyMetadata(string.Empty));

        public static void SetStatus(DependencyObject element, string value)
        {
            element.SetValue(StatusProperty, value);
        }

        public static string GetStatus(DependencyObject element)
        {
            return (string)element.GetValue(StatusProperty);
        }
    }
}
