/*
 * A page base class that holds an optional ScreenKeyboard reference as a dependency property and
 * clears it when the page unloads.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.CashierManagerModule.Views
{
    public class BasePage : PageEx
    {
        public ScreenKeyboard ScreenKeyboard
        {
            get { return (ScreenKeyboard)GetValue(ScreenKeyboardProperty); }
            set { SetValue(ScreenKeyboardProperty, value); }
        }

        public static readonly DependencyProperty ScreenKeyboardProperty =
            DependencyProperty.Register("ScreenKeyboard", typeof(ScreenKeyboard), typeof(BasePage),
                                        new PropertyMetadata(null));

        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();
            // This runs after the base unload handling and drops the keyboard reference, so an
            // unloaded page no longer points at it.
            ScreenKeyboard = null;
        }
    }
}
