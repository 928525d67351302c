/*
 * On attach, gives the window a new Controls.WindowChrome whose glass frame is one
 * device-independent pixel thick at the bottom edge only. OnDetaching leaves that value set.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    internal class WindowChromeBehavior : FrameworkElementBehavior<Window>, IBehaviorCreator
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SetValue(Controls.WindowChrome.WindowChromeProperty, new Controls.WindowChrome()
            {
                GlassFrameThickness = new Thickness(0, 0, 0, 1)
            });
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        /// <summary>
        /// Returns a fresh instance for each caller.
        /// </summary>
        public Behavior Create()
        {
            return new WindowChromeBehavior();
        }
    }
}
