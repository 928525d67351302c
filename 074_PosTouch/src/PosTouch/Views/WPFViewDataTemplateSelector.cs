/*
 * For any item, builds a new sealed DataTemplate whose visual tree creates a TElement. Every item
 * therefore shows as that element type, whatever its data.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views
{
    public class WPFViewDataTemplateSelector<TElement> : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var viewFactory = new FrameworkElementFactory(typeof(TElement));
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = viewFactory;
            dataTemplate.Seal();

            return dataTemplate;
        }
    }
}
