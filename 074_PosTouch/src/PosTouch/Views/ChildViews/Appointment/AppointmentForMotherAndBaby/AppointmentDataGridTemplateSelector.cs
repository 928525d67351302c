/*
 * Picks the header template for the appointment data grid from the process-wide
 * PosClientContext.IndustryVersion, ignoring the item itself: Pet and Leisure each get their own
 * template, and every other version gets "DataGridHeader".
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForMotherAndBaby
{
    /// <summary>
    /// 选择模板
    /// </summary>
    public class AppointmentDataGridTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            FrameworkElement element = container as FrameworkElement;
            // FindResource searches upward from the container and throws if the key is not found.
            if (PosClientContext.IndustryVersion == IndustryVersion.Pet)
                return element.FindResource("DataGridHeaderForPet") as DataTemplate;
            else if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                return element.FindResource("DataGridHeaderForLeisure") as DataTemplate;
            else
                return element.FindResource("DataGridHeader") as DataTemplate;
        }
    }
}
