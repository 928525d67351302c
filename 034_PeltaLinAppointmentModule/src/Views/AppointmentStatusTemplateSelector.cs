/*
 * Maps an appointment item to a button or action template from the container's resources, based on
 * the item's view-model type and numeric status. Product items, guider appointments and
 * add-appointment forms each use their own status codes, and any type or status not matched below
 * gets null.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.AppointmentModule.ViewModels;

namespace PeltaLin.AppointmentModule.Views
{
    public class AppointmentStatusTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            // Product status codes 0, 1, 2 and -1 each select a different status button template.
            // Any other product status falls through to the null return.
            if (item is AppointmentPlanProductViewModel)
            {
                var product = (AppointmentPlanProductViewModel)item;
                if (product.Status == 0)
                {
                    return element.FindResource("Button.Status.Green") as DataTemplate;
                }
                if (product.Status == 1)
                {
                    return element.FindResource("Button.Status.Primary") as DataTemplate;
                }
                if (product.Status == 2)
                {
                    return element.FindResource("Button.Status.Gray") as DataTemplate;
                }
                if (product.Status == -1)
                {
                    return element.FindResource("Button.Status.HangOrder") as DataTemplate;
                }
            }
            else if (item is GuiderAppointmentViewModel)
            {
                var guiderAppointment = (GuiderAppointmentViewModel)item;
                if (guiderAppointment.Status == 0)
                {
                    return element.FindResource("AppointmentAdd") as DataTemplate;
                }
                if (guiderAppointment.Status == 1)
                {
                    return element.FindResource("AppointmentPay") as DataTemplate;
                }
                if (guiderAppointment.Status == -1)
                {
                    return element.FindResource("AppointmentToStore") as DataTemplate;
                }
            }
            else if (item is AddAppointmentViewModel)
            {
                var addAppointment = (AddAppointmentViewModel)item;
                // An add-appointment item gets a bottom template only while in search mode. Status
                // 0 selects the to-store bottom, and every other status selects the search bottom.
                if (addAppointment.IsSearch)
                {
                    if (addAppointment.Status == 0)
                    {
                        return element.FindResource("AppointmentToStoreBottom") as DataTemplate;
                    }
                    else
                    {
                        return element.FindResource("AppointmentSearchBottom") as DataTemplate;
                    }
                }
            }
            // Reached for any other item type, for an unlisted status, or for an add-appointment
            // item that is not in search mode. For example, a guider appointment with status 2
            // gets null here.
            return null;
        }
    }
}
