/*
 * Picks an order's customer header template by CustomerLevel. A level of 0 gives no template, 1
 * gives CustomerHeaderLevelA and 2 gives CustomerHeaderLevelB. Any other value, such as 3 or -1,
 * gives CustomerHeaderLevelC.
 */
using System.Windows.Controls;
using System.Windows;

namespace PosTouch.Views.ChildViews.LeisurePage
{
    public class LeisureCustomerLevelTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            // Null or any item that is not an OrderViemModel gets no template. Keys are resolved
            // from the container's resource scope, and FindResource throws when a key is not
            // found.
            if (item != null && item is ViewModels.LeisurePage.OrderViemModel)
            {
                var model = item as ViewModels.LeisurePage.OrderViemModel;

                if (model.CustomerLevel == 0)
                {
                    return null;
                }
                else if (model.CustomerLevel == 1)
                {
                    return element.FindResource("CustomerHeaderLevelA") as DataTemplate;
                }
                else if (model.CustomerLevel == 2)
                {
                    return element.FindResource("CustomerHeaderLevelB") as DataTemplate;
                }
                else
                {
                    return element.FindResource("CustomerHeaderLevelC") as DataTemplate;
                }
            }
            return null;
        }
    }
}
