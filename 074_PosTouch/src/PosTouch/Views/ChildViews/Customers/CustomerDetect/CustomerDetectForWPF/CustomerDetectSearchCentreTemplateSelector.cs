/*
 * Picks the data template for customer detection detail items: "MinHeard" under the edition named
 * in the first check or when the page is not maximized, "MaxHeard" when it is maximized, and none
 * for other items.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers;

namespace PosTouch.Views.ChildViews.Customers.CustomerDetect.CustomerDetectForWPF
{
    public class CustomerDetectSearchCentreTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            // The version check comes before the window state, so in that edition even a maximized
            // page gets MinHeard.
            if (item is CustomerDetectDetailViewModel &&PosClientContext.SecondIndustryVersion==SecondIndustryVersion.VersionEdition2018090701)
            {
                return element.FindResource("MinHeard") as DataTemplate;
            }
            else
            {
                if (item is CustomerDetectDetailViewModel && ((CustomerDetectDetailViewModel)item).CurrentPage.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                {
                    return element.FindResource("MaxHeard") as DataTemplate;
                }
                else if (item is CustomerDetectDetailViewModel)
                {
                    return element.FindResource("MinHeard") as DataTemplate;
                }
                else
                {
                    // Returning null leaves template choice to WPF's default for items that are
                    // not detail view models.
                    return null;
                }
            }
        }
    }
}
