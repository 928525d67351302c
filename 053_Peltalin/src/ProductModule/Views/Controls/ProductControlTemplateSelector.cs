/*
 * Picks the item template for a product list entry: CreateTempProductNodeViewModel items get the
 * temporary-product template, and every other item gets the default product template, both found
 * in resources through the container.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class ProductControlTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (item is CreateTempProductNodeViewModel)
            {
                return element.FindResource("ProductModule.TemporaryProductNormal") as DataTemplate;

            }
            return element.FindResource("ProductModule.ProductControl.Default") as DataTemplate;
        }
    }
}
