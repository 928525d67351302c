/*
 * Picks the category header template for the product area, but only when the client runs the
 * Leisure industry version; otherwise every item gets no template. Both view model types are
 * treated alike, keyed on the width of their current page's form.
 */
using System.Windows.Controls;
using System.Windows;

using PosTouch.ViewModels;

using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.CategoryProductSeletor.Leisure
{
    public class ProductAreaDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                if (item is PassProductNodeViewModel)
                {
                    var model = item as PassProductNodeViewModel;
                    // A width of exactly 1024 selects the 1024 template, and anything wider
                    // selects the 1366 template, so 1280 also gets CategoryHeaderFor1366. A width
                    // below 1024 falls through to null.
                    if (model.CurrentPage.FormSize.Width == 1024)
                    {
                        return element.FindResource("CategoryHeaderFor1024") as DataTemplate;
                    }
                    else if (model.CurrentPage.FormSize.Width > 1024)
                    {
                        return element.FindResource("CategoryHeaderFor1366") as DataTemplate;
                    }
                }
                else if (item is CategoryProductSelectorViewModel)
                {
                    var model = item as CategoryProductSelectorViewModel;
                    if (model.CurrentPage.FormSize.Width == 1024)
                    {
                        return element.FindResource("CategoryHeaderFor1024") as DataTemplate;
                    }
                    else if (model.CurrentPage.FormSize.Width > 1024)
                    {
                        return element.FindResource("CategoryHeaderFor1366") as DataTemplate;
                    }
                }
            }
            return null;
        }
    }
}
