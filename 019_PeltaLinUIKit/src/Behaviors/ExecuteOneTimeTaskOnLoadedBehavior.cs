/*
 * Runs a supplied action once, either when the element loads or at attach time if it is already
 * loaded, and then removes itself from the element. After running, it unsubscribes from Loaded. It
 * then passes TaskScheduler.DelayedRun a five-second delay for a callback that marshals the
 * removal onto the dispatcher and logs any exception from RemoveBehavior. Id is a fresh GUID
 * string for each instance.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 加载时只会执行一次的任务
    /// </summary>
    internal class ExecuteOneTimeTaskOnLoadedBehavior : Behavior<FrameworkElement>, ITaskBehavior
    {
        private Action _oneTimeTask;
        /// <summary>
        /// _hasExecuted stops a second run if Loaded fires again before the handler is removed or
        /// before the delayed removal arrives.
        /// </summary>
        private bool   _hasExecuted = false;

        public ExecuteOneTimeTaskOnLoadedBehavior(Action oneTimeTask)
        {
            _oneTimeTask = oneTimeTask;

            Id = Guid.NewGuid().ToString();
        }

        #region Overrides of Behavior

        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject.IsLoaded)
            {
                ExecuteTask();
            }
            else
            {
                AssociatedObject.Loaded -= AssociatedObjectLoaded;
                AssociatedObject.Loaded += AssociatedObjectLoaded;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
        }

        #endregion

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            ExecuteTask();
        }

        private void ExecuteTask()
        {
            if (!_hasExecuted)
            {
                _oneTimeTask?.Invoke();
                _hasExecuted = true;
                TaskScheduler.DelayedRun(() =>
                {
                    // Dispatcher and AssociatedObject are null-checked because the behavior may
                    // already be detached when the delayed callback runs.
                    Dispatcher?.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            AssociatedObject?.RemoveBehavior(this);
                        }
                        catch (Exception exp)
                        {
                            Logger.ErrorAsync(exp);
                        }
                    }));
                }, TimeSpan.FromSeconds(5));
                
                AssociatedObject.Loaded -= AssociatedObjectLoaded; 
            }
        }
        
        /// <summary>
        /// Behavior唯一标识
        /// </summary>
        public string Id
        {
            get;private set;
        }
    }
}
