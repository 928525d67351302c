/*
 * Chooses a DataTemplate for product attribute and product batch entries. Each key is resolved
 * through the container's resources.
 */
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public class ProductBatchAndAttributeItemTemplateSelector : DataTemplateSelector
    {

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            FrameworkElement element = container as FrameworkElement;

            if (element != null)
            {
                // Each type is checked in turn, so an item that matches both types gets the
                // attribute template.
                if (item is ShoppingcartItemProductAttributeViewModel)
                {
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_ProductAttribute") as DataTemplate;
                }

                if (item is ShoppingcartItemBatchViewModel)
                {
                    // FindResource throws when this key is missing from the container's resource
                    // scope.
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_ProductBatch") as DataTemplate;
                }
            }

            // Items of any other type get the base selector's null template.
            return base.SelectTemplate(item, container);

        }

    }
}
