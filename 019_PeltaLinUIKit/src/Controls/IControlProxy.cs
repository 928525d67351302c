/*
 * Proxy contract initialised with a loader key, the loaded element and its parent.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;

namespace PeltaLin.UIKit.Controls
{
    public interface IControlProxy
    {
        void Init(ControlLoaderKey loaderKey, UIElement ctrl, FrameworkElement parent);
    }
}
