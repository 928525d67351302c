/*
 * Publishes, through WindowExtension.SetPreviousWindowState, the state a window had before its
 * latest StateChanged.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.Behaviors
{
    internal class RecordWindowStateBehavior : FrameworkElementBehavior<Window>
    {
        private WindowState? _previousWindowState = null;
        protected override void OnAttached()
        {
            base.OnAttached();
            //记录最大化窗口值
            WindowStateChangedHandler(null, null);
            AssociatedObject.StateChanged -= WindowStateChangedHandler;
            AssociatedObject.StateChanged += WindowStateChangedHandler;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.StateChanged -= WindowStateChangedHandler;
        }

        private void WindowStateChangedHandler(object sender, EventArgs e)
        {
            // Going from Normal to Maximized publishes Normal. A later restore publishes
            // Maximized.
            WindowExtension.SetPreviousWindowState(AssociatedObject, _previousWindowState);
            _previousWindowState = AssociatedObject.WindowState;
        }
    }
}
