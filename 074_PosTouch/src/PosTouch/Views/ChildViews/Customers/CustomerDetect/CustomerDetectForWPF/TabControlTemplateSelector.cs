/*
 * Chooses the WPF data template for customer detail tab items, looking the template up by resource
 * key from the container element.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerDetect.CustomerDetectForWPF
{
    public class TabControlTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement? fr = container as FrameworkElement;
            if (item is CustomerDetectDetailViewModel)
            {
                // The mother-and-baby industry version gets its own template and every other
                // version uses "Tab", while items of other types get null.
                if (PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby)
                {
                    return fr.FindResource("TabForMotherAndBaby") as DataTemplate;
                }
                else
                {
                    return fr.FindResource("Tab") as DataTemplate;
                }
            }
            return null;
        }
    }
}
