/*
 * Runs a given action once, the first time its element is unloaded, its dispatcher starts shutting
 * down, or a nested window-closed behavior calls back. All three triggers go through ExecuteTask,
 * where the _hasExecuted flag blocks any later run. OnAttached wires the triggers and OnDetaching
 * unwires them and clears the cached element and dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Behaviors
{
    internal class ExecuteOneTimeTaskOnUnloadedBehavior2
        : Behavior<FrameworkElement>, ITaskBehavior
    {
        /// <summary>
        /// Built with ExecuteTask as its callback, so a window close is a third trigger that shares
        /// the same once-only flag.
        /// </summary>
        private ExecuteOneTimeTaskOnWindowClosedBehavior _executeOneTimeTaskOnWindowClosedBehavior;
        private bool _hasExecuted;
        private Action _oneTimeTask;
        private Dispatcher _dispatcher;
        private FrameworkElement _associatedObject;

        public ExecuteOneTimeTaskOnUnloadedBehavior2(Action oneTimeTask)
        {
            _oneTimeTask = oneTimeTask;
            // Each instance gets a new GUID string, so two of these on one element still have
            // distinct Ids.
            Id = Guid.NewGuid().ToString();
            _executeOneTimeTaskOnWindowClosedBehavior = new ExecuteOneTimeTaskOnWindowClosedBehavior(
                ExecuteTask);
        }

        public string Id { get; private set; }

        protected override void OnAttached()
        {
            base.OnAttached();

            _associatedObject = AssociatedObject;
            _dispatcher = _associatedObject.Dispatcher;

            // Removing before adding keeps one subscription even if OnAttached runs twice for the
            // same element.
            _associatedObject.Unloaded -= AssociatedObjectUnloaded;
            _associatedObject.Unloaded += AssociatedObjectUnloaded;
            _dispatcher.ShutdownStarted -= DispatcherShutdownStarted;
            _dispatcher.ShutdownStarted += DispatcherShutdownStarted;

            _executeOneTimeTaskOnWindowClosedBehavior.Attach(_associatedObject);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            _associatedObject.Unloaded -= AssociatedObjectUnloaded;
            _dispatcher.ShutdownStarted -= DispatcherShutdownStarted;
            // Handlers that fire after detaching find these fields null and skip their own
            // unsubscribe.
            _dispatcher = null;

            _executeOneTimeTaskOnWindowClosedBehavior.Detach();

            _associatedObject = null;
        }

        private void DispatcherShutdownStarted(object sender, EventArgs e)
        {
            ExecuteTask();
            if (_dispatcher != null)
            {
                _dispatcher.ShutdownStarted -= DispatcherShutdownStarted;
            }
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            ExecuteTask();

            if (_associatedObject != null)
            {
                _associatedObject.Unloaded -= AssociatedObjectUnloaded;
            }
        }

        private void ExecuteTask()
        {
            if (!_hasExecuted)
            {
                // execute one time task
                _oneTimeTask?.Invoke();
                // Set only after the task returns, so if the task throws the flag stays false and
                // a later trigger runs it again.
                _hasExecuted = true;

                // Remove the behavior on first execution
                if (_associatedObject != null)
                {
                    _associatedObject.RemoveBehavior(this);
                }
            }
        }
    }
}
