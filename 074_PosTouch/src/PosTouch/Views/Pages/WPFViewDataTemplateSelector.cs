/*
 * Supplies WPF data templates that create an element of type TElement, so a page names its view by
 * type instead of declaring a template.
 */
using System.Windows;
using System.Windows.Controls;


namespace PosTouch.Views.Pages
{
    /// <summary>
    /// WPF View 动态生成
    /// </summary>
    public class WPFViewDataTemplateSelector<TElement> : DataTemplateSelector
    {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
            // The item and container are ignored, and every call builds and seals a new template.
            var factory = new FrameworkElementFactory(typeof(TElement));
            DataTemplate template = new DataTemplate();
            template.VisualTree = factory;
            template.Seal();
                return template;
            }
    }
}
