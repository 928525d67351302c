/*
 * Runs the given task when the element's window closes, then removes itself from the element. The
 * window is looked up on attach and again on each load, because an element not yet in a window has
 * none. Only one window is subscribed at a time.
 */
using System;
using System.Windows;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// Runs a task once when the window containing the element closes, then detaches itself.
    /// </summary>
    internal class ExecuteOneTimeTaskOnWindowClosedBehavior : FrameworkElementBehavior<FrameworkElement>, ITaskBehavior
    {
        private readonly Action _task;
        private Window _window;

        public ExecuteOneTimeTaskOnWindowClosedBehavior(Action task)
        {
            _task = task;
            // Each instance gets a fresh GUID string as its Id.
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; private set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            HookWindow();
        }

        protected override void OnDetaching()
        {
            UnhookWindow();
            base.OnDetaching();
        }

        protected override void OnFrameworkElementLoaded()
        {
            base.OnFrameworkElementLoaded();
            HookWindow();
        }

        private void HookWindow()
        {
            // A Window the behavior is attached to directly is used as is; otherwise the window
            // containing the element is used.
            var window = AssociatedObject as Window ?? Window.GetWindow(AssociatedObject);
            if (window == null || window == _window)
                return;
            // Drops the old subscription when the element has moved to a different window.
            UnhookWindow();
            _window = window;
            _window.Closed += WindowClosed;
        }

        private void UnhookWindow()
        {
            if (_window != null)
            {
                _window.Closed -= WindowClosed;
                _window = null;
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Unhooked before the task runs, so this handler fires for one window close only.
            UnhookWindow();
            // Read before the task runs, so the element is still known even if the task detaches
            // this behavior.
            var target = AssociatedObject;
            _task?.Invoke();
            if (target != null)
            {
                target.RemoveBehavior(this);
            }
        }
    }
}
