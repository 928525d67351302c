/*
 * Given an item and its WPF container, returns template selector arguments.
 */
using System.Windows;

namespace PosTouch.Views
{
    public delegate DataTemplateSelectorArgs ViewRenderViewHander(object item, DependencyObject container);
}
