/*
 * Control base that adds a CornerRadius dependency property and gives subclasses load and unload
 * hooks. On Loaded it calls OnLoaded, then passes UnloadHandler, which calls OnUnloaded, to
 * ExecuteOneTimeTaskOnControlUnloaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class ControlEx : Control
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius",
            typeof(CornerRadius), typeof(ControlEx),
            new PropertyMetadata(default(CornerRadius)));

        public ControlEx()
        {
            Loaded += UserControlLoadedHandler;
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        protected virtual void OnLoaded()
        {
            
        }

        protected virtual void OnUnloaded()
        {

        }

        /// <summary>
        /// Runs on every Loaded event, so OnLoaded can run more than once and the unload callback
        /// is handed over again on each load.
        /// </summary>
        void UserControlLoadedHandler(object sender, RoutedEventArgs e)
        {
            OnLoaded();
            this.ExecuteOneTimeTaskOnControlUnloaded(UnloadHandler);
        }

        void UnloadHandler()
        {
            OnUnloaded();
        }
    }
}
