/*
 * Chooses the appointment plan template from the client's industry version, not from the item.
 * Leisure gets AppointmentPlanForLeisure; every other version gets AppointmentPlan. FindResource
 * searches from the container upward.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    public class AppointmentPlanTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                return element.FindResource("AppointmentPlanForLeisure") as DataTemplate;
            else
                return element.FindResource("AppointmentPlan") as DataTemplate;
        }
    }
}
