/*
 * Template selector with no rule of its own: it defers to the base DataTemplateSelector, which
 * returns null, so WPF falls back to its default template lookup.
 */
using PosTouch.ViewModels.Products;
using System.Windows;
using System.Windows.Controls;
using PosTouch.Views.ChildViews.AI.ProductRecognition;
using PosTouch.ViewModels.Products.AIProduct;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    public class ShoppingcartPageCenterViewDataTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return base.SelectTemplate(item, container);
        }
    }
}
