using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views
{
    /// <summary>
    /// A DataTemplateSelector that asks the view's own render function (ViewRenderViewHander) which
    /// template an item takes (the cart lists: a combo group line or a product line): by Key, or by
    /// ElementType (the type's implicit DataTemplate), looked up in the resources above the container.
    /// </summary>
    public class ViewRenderDataTemplateSelector : DataTemplateSelector
    {
        private readonly ViewRenderViewHander render;

        public ViewRenderDataTemplateSelector(ViewRenderViewHander render)
        {
            this.render = render;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var args = render?.Invoke(item, container);
            var element = container as FrameworkElement;
            if (args != null && element != null)
            {
                if (!string.IsNullOrEmpty(args.Key))
                {
                    return element.TryFindResource(args.Key) as DataTemplate;
                }
                if (args.ElementType != null)
                {
                    return element.TryFindResource(new DataTemplateKey(args.ElementType)) as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
