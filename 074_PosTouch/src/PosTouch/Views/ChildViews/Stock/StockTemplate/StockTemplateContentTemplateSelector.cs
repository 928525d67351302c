/*
 * Chooses the content template for the stock template screen. A product-select view model gets the
 * product selection template, and null or any other item falls back to the template-select view.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Stock.StockTemplate;

namespace PosTouch.Views.ChildViews.Stock.StockTemplate
{
    public class StockTemplateContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container must be a FrameworkElement, because FindResource is called on it in
            // every branch.
            FrameworkElement element = container as FrameworkElement;

            if (item != null)
            {
                if (item is StockTemplateSelectViewModel) return element.FindResource("StockTemplateSelectView") as DataTemplate;
                else if (item is StockTemplateProductSelectViewModel) return element.FindResource("StockTemplateProductSelectView") as DataTemplate;
                else return element.FindResource("StockTemplateSelectView") as DataTemplate;
            }
            else
                return element.FindResource("StockTemplateSelectView") as DataTemplate;
        }
    }
}
