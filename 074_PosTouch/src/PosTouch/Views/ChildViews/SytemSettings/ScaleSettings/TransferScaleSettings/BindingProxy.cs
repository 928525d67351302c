/*
 * A Freezable that holds one object in its Data dependency property, so a value can sit in
 * resources and be reached by bindings. CreateInstanceCore supplies the new instance that
 * Freezable needs when it makes copies.
 */
using System.Windows;

namespace PosTouch.Views.ChildViews.SytemSettings.ScaleSettings.TransferScaleSettings
{
    public class BindingProxy : Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
