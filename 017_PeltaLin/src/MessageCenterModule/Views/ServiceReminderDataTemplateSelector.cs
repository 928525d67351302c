/*
 * Picks a DataTemplate by the runtime type of each item. SMS items and shopping-mall mini program
 * items get their own templates, and every other item gets the default template. Each template is
 * looked up by resource key from the container.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.MessageCenterModule.ViewModels;

namespace PeltaLin.MessageCenterModule.Views
{
    public class ServiceReminderDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (item is SMSServiceViewModel)
            {
                // FindResource searches the element's resources, then its ancestors and the
                // application resources, and throws if the key is not found.
                return element.FindResource("SMSServiceDataTemplate") as DataTemplate;
            }
            else if (item is ShoppingMallMiniProgramServiceViewModel)
            {
                return element.FindResource("ShoppingMallMiniProgramServiceDataTemplate") as DataTemplate;
            }
            else
            {
                return element.FindResource("DefaultServiceDataTemplate") as DataTemplate;
            }
        }
    }
}
