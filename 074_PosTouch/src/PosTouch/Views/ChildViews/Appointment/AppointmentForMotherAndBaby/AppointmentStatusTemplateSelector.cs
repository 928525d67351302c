/*
 * Picks a data template from the item's type and its numeric Status, looking resources up from the
 * container. Plan product items map to colored status buttons. Guider appointments map to add, pay
 * or to-store templates. An AddAppointmentViewModel gets a bottom bar only while searching. Any
 * other type or status returns null.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    public class AppointmentStatusTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (item is AppointmentPlanProductViewModel)
            {
                AppointmentPlanProductViewModel productItem = (AppointmentPlanProductViewModel)item;
                // Statuses 0, 1, 2 and -1 map to green, primary, gray and hang-order buttons. Any
                // other value falls through to the final null.
                if (productItem.Status == 0)
                    return element.FindResource("Button.Status.Green") as DataTemplate;
                if (productItem.Status == 1)
                    return element.FindResource("Button.Status.Primary") as DataTemplate;
                if (productItem.Status == 2)
                    return element.FindResource("Button.Status.Gray") as DataTemplate;
                if (productItem.Status == -1)
                    return element.FindResource("Button.Status.HangOrder") as DataTemplate;
            }
            else if (item is GuiderAppointmentViewModel)
            {
                GuiderAppointmentViewModel productItem = (GuiderAppointmentViewModel)item;
                // Only 0, 1 and -1 are handled here. A guider status of 2 or any other value gets
                // no template.
                if (productItem.Status == 0)
                    return element.FindResource("AppointmentAdd") as DataTemplate;
                if (productItem.Status == 1)
                    return element.FindResource("AppointmentPay") as DataTemplate;
                if (productItem.Status == -1)
                    return element.FindResource("AppointmentToStore") as DataTemplate;
            }
            else if (item is AddAppointmentViewModel)
            {
                AddAppointmentViewModel viewModel = (AddAppointmentViewModel)item;

                // When IsSearch is false, no template is chosen, whatever the status. While
                // searching, status 0 gives the to-store bottom bar, and every other status gives
                // the search bottom bar.
                if (viewModel.IsSearch)
                {
                    if (viewModel.Status == 0)
                        return element.FindResource("AppointmentToStoreBottom") as DataTemplate;

                    return element.FindResource("AppointmentSearchBottom") as DataTemplate;
                }

            }

            // Every unmatched type or status ends here, so this selector supplies no template for
            // it.
            return null;
        }
    }
}
