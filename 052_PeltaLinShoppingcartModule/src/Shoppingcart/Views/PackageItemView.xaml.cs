/*
 * Picks a DataTemplate for each entry in a package item's detail list. Raw strings get the spec
 * template, product-attribute view models get the attribute template, and guider view models get
 * the guider template. Templates are looked up by key from the container's resource scope.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public class PackageItemAttributeItemTemplateSelector : DataTemplateSelector
    {

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            // Resource lookup needs a FrameworkElement. Any other container skips straight to the
            // base selector.
            FrameworkElement element = container as FrameworkElement;

            if (element != null)
            {

                if (item is string)
                {
                    // FindResource throws if the key is not found up the element tree. The as-cast
                    // gives null if the resource found is not a DataTemplate.
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_Spec") as DataTemplate;
                }
                else if (item is ShoppingcartItemProductAttributeViewModel)
                {
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_ProductAttribute") as DataTemplate;
                }
                else if (item is ShoppingcartItemGuiderViewModel)
                {
                    return element.FindResource("DataTemplate_ShoppingcartModule_ShoppingcartView_Guider") as DataTemplate;
                }
            }

            // Unmatched items, and non-FrameworkElement containers, get the base result, which is
            // null, so WPF falls back to its default display.
            return base.SelectTemplate(item, container);

        }

    }
}
