/*
 * Template selector that ignores the item and always returns the "DeviceForFeieItem" resource
 * found from the container, so every device row shares one template.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.SytemSettings.KitchenPrintSettings
{
    public class DeviceItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            return element.FindResource("DeviceForFeieItem") as DataTemplate;
        }
    }
}
