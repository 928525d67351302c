/*
 * Picks a cart row template by item type: a ShoppingcartItemComboGroupViewModel gets the
 * "combogroup" resource, and every other item gets the "product" resource.
 */
using PosTouch.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// 购物车当中商品对应的模版选择器
    /// </summary>
    public class ShoppingcartItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches from the container up through the element tree and application
            // resources, so both keys must be defined somewhere above the cart list.
            var element = container as FrameworkElement;
            //套餐组
            if (item is ShoppingcartItemComboGroupViewModel)
                return element.FindResource("combogroup") as DataTemplate;
            //单品
            return element.FindResource("product") as DataTemplate;
        }
    }
}
