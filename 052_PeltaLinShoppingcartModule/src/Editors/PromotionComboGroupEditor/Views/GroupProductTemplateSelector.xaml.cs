/*
 * Chooses the row template for each item in the package group list, using the item's selection
 * flags. Items that aren't group item view models fall back to the quantity-editing template.
 */
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

using PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Models;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    public class GroupProductTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            var pkgItem = item as PackageGroupItemViewModel;
            if (pkgItem != null)
            {
                // && binds tighter than ||, so this reads as (Required and quantity not
                // modifiable) or chosen by option. For example, a required item whose quantity can
                // be modified, and that is not chosen by option, gets the quantity editor.
                if (pkgItem.SelectionMode == PackageProductSelectionMode.Required && pkgItem.IsCanModifyRequiredItemQuantity == false || pkgItem.IsSelectByOption)
                {
                    return element.FindResource("PackageProductRequiredItem") as DataTemplate;
                }
                else
                {
                    return element.FindResource("PackageProductQuantityEditItem") as DataTemplate;
                }
            }
            return element.FindResource("PackageProductQuantityEditItem") as DataTemplate;
        }
    }

  
}
