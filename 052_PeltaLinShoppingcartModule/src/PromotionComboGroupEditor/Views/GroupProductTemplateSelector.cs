/*
 * Chooses the item template for a package group product. Fixed (Required) products get
 * PackageProductRequiredItem, and every other item gets PackageProductQuantityEditItem, including
 * objects that are not PackageGroupItemViewModel.
 */
using System.Windows;
using System.Windows.Controls;

using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;

namespace PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Views
{
    public class GroupProductTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches upward from the container through its resource tree and throws
            // if the key is not found.
            var element = container as FrameworkElement;
            if (item is PackageGroupItemViewModel viewModel)
            {
                if (viewModel.SelectionMode == PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models.PackageProductSelectionMode.Required)
                {
                    return element.FindResource("PackageProductRequiredItem") as DataTemplate;
                }
                else
                {
                    return element.FindResource("PackageProductQuantityEditItem") as DataTemplate;
                }
            }
            else
            {
                return element.FindResource("PackageProductQuantityEditItem") as DataTemplate;
            }
        }
    }
}
