/*
 * Picks the data template for an appointment plan item from the container's resource chain. The
 * leisure-keyed template is used when the client context reports that industry version, and the
 * default plan template otherwise; the item itself is never inspected.
 */
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.AppointmentModule.Views
{
    public class AppointmentPlanTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (PosClientContext.IndustryVersion == IndustryVersion.HuiQinLeisure)
            {
                return element.FindResource("AppointmentPlanForLeisure") as DataTemplate;
            }
            else
            {
                return element.FindResource("AppointmentPlan") as DataTemplate;
            }
        }
    }
}
