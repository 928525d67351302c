/*
 * Gives every device item the DeviceForFeieItem template, looked up from the container, whatever
 * the item is.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.HostService.Views
{
    public class DeviceItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var element = container as System.Windows.FrameworkElement;
            // FindResource searches up the element tree and throws if the key is not found.
            return element.FindResource("DeviceForFeieItem") as DataTemplate;
        }
    }

}
