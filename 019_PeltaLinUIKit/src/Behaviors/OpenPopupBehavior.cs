/*
 * Ties a ToggleButton to a Popup: the popup's IsOpen is bound two-way to the button's IsChecked,
 * and the button's IsHitTestVisible follows IsOpen through a ReverseBoolConverter. The bindings
 * are made once, on the button's first Loaded, after which the handler unsubscribes itself. Popup
 * must be set by then, or Init throws.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PeltaLin.UIKit.Behaviors
{
    public class OpenPopupBehavior : FrameworkElementBehavior<ToggleButton>
    {
        public static readonly DependencyProperty PopupProperty = DependencyProperty.Register("Popup", typeof(Popup), typeof(OpenPopupBehavior), new PropertyMetadata(null));

        public Popup Popup
        {
            get { return (Popup)GetValue(PopupProperty); }
            set { SetValue(PopupProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Removing before adding keeps a repeated attach from subscribing the handler twice.
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
            AssociatedObject.Loaded += AssociatedObjectLoadedHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
            // Clearing Popup drops the behavior's reference, but the bindings set in Init stay on
            // both controls.
            Popup = null;
        }

        private void AssociatedObjectLoadedHandler(object sender, RoutedEventArgs e)
        {
            Init();
            AssociatedObject.Loaded -= AssociatedObjectLoadedHandler;
        }

        private void Init()
        {
            if(Popup == null)
            {
                throw new Exception("需要设置Popup控件");
            }
            Binding binding1 = new Binding();
            binding1.Source = Popup;
            binding1.Path = new PropertyPath(Popup.IsOpenProperty);
            binding1.Mode = BindingMode.OneWay;
            binding1.Converter = new ReverseBoolConverter();
            AssociatedObject.SetBinding(UIElement.IsHitTestVisibleProperty, binding1);

            Binding binding2 = new Binding();
            binding2.Source = AssociatedObject;
            binding2.Path = new PropertyPath(ToggleButton.IsCheckedProperty);
            binding2.Mode = BindingMode.TwoWay; 
            Popup.SetBinding(Popup.IsOpenProperty, binding2);
            // With StaysOpen false, a click outside closes the popup, and the two-way binding
            // writes false back to IsChecked so the button unchecks with it.
            Popup.StaysOpen = false;
        }
    }
}
