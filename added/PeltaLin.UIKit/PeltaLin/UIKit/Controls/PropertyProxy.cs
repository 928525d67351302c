using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Control-loader proxy that puts Data into the property PropertyName of the loaded control:
    /// a Binding is set as binding, any other value is converted to the property's type.
    /// </summary>
    public class PropertyProxy : IControlProxy
    {
        public string PropertyName { get; set; }

        public object Data { get; set; }

        public void Init(ControlLoaderKey loaderKey, UIElement ctrl, FrameworkElement parent)
        {
            if (loaderKey == null || ctrl == null)
            {
                return;
            }
            var dp = loaderKey.GetControlProperty(PropertyName);
            if (dp == null)
            {
                return;
            }
            if (Data is BindingBase binding)
            {
                BindingOperations.SetBinding(ctrl, dp, binding);
            }
            else
            {
                var converter = new ObjectDependencyPropertyConverter(dp.PropertyType);
                ctrl.SetCurrentValue(dp, converter.Convert(Data, dp.PropertyType, null, CultureInfo.InvariantCulture));
            }
        }
    }
}
