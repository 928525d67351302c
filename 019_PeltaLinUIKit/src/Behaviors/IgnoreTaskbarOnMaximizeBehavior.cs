using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// This behavior sets the 'WindowStyle' to 'None'(Default=SingleBorderWindow) on the window when it is currently in the
    /// 'Maximize' state, this will make sure that a borderless window when maximized
    /// does not cover the taskbar if is visible. The current value of the 'WindowStyle' is returned
    /// once the window state is changed to something other than 'Maximize'.
    /// </summary>
    /// <remarks>
    /// It should be noted that if we try to change the value of 'WindowStyle' 
    /// while the window state is 'maximized' the change will not apply until we hide and show back the window.
    /// </remarks>
    internal class IgnoreTaskbarOnMaximizeBehavior : FrameworkElementBehavior<Window>
    {
        /// <summary>
        /// Holds the style to put back when the window leaves the maximized state. If the window
        /// was never maximized, SingleBorderWindow is restored.
        /// </summary>
        private WindowStyle _backupWindowStyle = WindowStyle.SingleBorderWindow;

        /// <summary>
        /// The handle now exists but the window is not yet shown, so the style can change without
        /// the hide and show cycle.
        /// </summary>
        private void WindowSourceInitializedHandler(object sender, System.EventArgs e)
        {
            if (AssociatedObject.WindowState == WindowState.Maximized)
            {
                _backupWindowStyle = AssociatedObject.WindowStyle;
                AssociatedObject.WindowStyle = WindowStyle.None;
            }
        }

        private void WindowStateChangedHandler(object sender, System.EventArgs e)
        {
            UpdateWindowStyle();
        }

        private void UpdateWindowStyle()
        {
            // Before the window is loaded, a Hide and Show would show the window too early, so
            // this waits for SourceInitialized.
            if (AssociatedObject.IsLoaded)
            {
                if (AssociatedObject.WindowState == WindowState.Maximized)
                {
                    // A style change on a maximized window only takes effect after the window is
                    // hidden and shown again.
                    AssociatedObject.Hide();
                    _backupWindowStyle = AssociatedObject.WindowStyle;
                    AssociatedObject.WindowStyle = WindowStyle.None;
                    AssociatedObject.Show();
                }
                else
                {
                    AssociatedObject.WindowStyle = _backupWindowStyle;
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SourceInitialized -= WindowSourceInitializedHandler;
            AssociatedObject.SourceInitialized += WindowSourceInitializedHandler;

            //make sure that the window is in normal WindowStyle if it is not maximized
            //this required until the window is removed from the visual tree
            AssociatedObject.StateChanged -= WindowStateChangedHandler;
            AssociatedObject.StateChanged += WindowStateChangedHandler;
            // Covers a window that is already loaded when the behavior attaches. A window that is
            // not yet loaded is handled by SourceInitialized.
            UpdateWindowStyle();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SourceInitialized -= WindowSourceInitializedHandler;
            AssociatedObject.StateChanged -= WindowStateChangedHandler;
        }
    }
}
