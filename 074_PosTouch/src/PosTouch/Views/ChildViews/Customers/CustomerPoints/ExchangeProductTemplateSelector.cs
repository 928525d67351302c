/*
 * Picks a row template. Items that are PointsExchangeProductViewModel get the "SelectExchange"
 * resource, and every other item gets "InputExchange". Both are found by FindResource, starting
 * from the container.
 */
using System.Windows.Controls;
using PosTouch.ViewModels.Customers.CustomerPoints;
using System.Windows;

namespace PosTouch.Views.ChildViews.Customers.CustomerPoints
{
    class ExchangeProductTemplateSelector : DataTemplateSelector
    {       
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (item is PointsExchangeProductViewModel)
                return element.FindResource("SelectExchange") as DataTemplate;
            else
                return element.FindResource("InputExchange") as DataTemplate;
        }
    }
}
