/*
 * Runs a supplied action once when the element unloads, through the base class's
 * OnFrameworkElementUnloaded hook. It then removes itself from the element if it is still
 * attached. Id is a new GUID string for each instance.
 */
using System;
using System.Windows;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 卸载时只会执行一次的任务
    /// </summary>
    internal class ExecuteOneTimeTaskOnUnloadedBehavior : FrameworkElementBehavior<FrameworkElement>, ITaskBehavior
    {
        private Action _oneTimeTask;
        private bool   _hasExecuted = false;

        public ExecuteOneTimeTaskOnUnloadedBehavior(Action oneTimeTask)
        {
            _oneTimeTask = oneTimeTask;

            Id = Guid.NewGuid().ToString();
        }

        #region Overrides of Behavior

        protected override void OnFrameworkElementUnloaded()
        {
            ExecuteTask();
        }

        #endregion

        private void ExecuteTask()
        {
            // _hasExecuted keeps the action from running twice if the unload hook is called again
            // before the removal takes effect.
            if (!_hasExecuted)
            {
                _oneTimeTask?.Invoke();
                _hasExecuted = true;
                if (AssociatedObject != null)
                {
                    AssociatedObject.RemoveBehavior(this);
                }
            }
        }

        /// <summary>
        /// Behavior唯一标识
        /// </summary>
        public string Id
        {
            get; private set;
        }
    }
}
