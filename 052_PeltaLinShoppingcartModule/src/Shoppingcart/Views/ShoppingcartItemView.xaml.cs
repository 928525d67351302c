/*
 * Chooses the cart row template by view model type. Combo groups get the package template, pass
 * products get the pass-product template, and every other item gets the product template. Keys
 * resolve through the container's resources.
 */
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public class ShoppingcartItemTemplateSelector : DataTemplateSelector
    {

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            FrameworkElement element = container as FrameworkElement;

            if (element != null)
            {
                // Types are checked in this order, so an item matching both earlier types takes
                // the package template.
                if (item is ShoppingcartComboGroupItemViewModel)
                {
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_Package") as DataTemplate;
                }
                else if (item is ShoppingcartPassProductItemViewModel)
                {
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_PassProduct") as DataTemplate;
                }
                else
                {
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_Product") as DataTemplate;
                }

            }

            // This is reached only when the container is not a FrameworkElement.
            return base.SelectTemplate(item, container);

        }

    }
}
