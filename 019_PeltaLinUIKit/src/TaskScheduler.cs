/*
 * Starts an action after a delay through DelayedTask and hands the task back as an ITask.
 */
using System;

namespace PeltaLin.UIKit
{
    internal static class TaskScheduler
    {
        /// <summary>
        /// Execute the task after a specified time
        /// </summary>
        public static ITask DelayedRun(Action action, TimeSpan delayedTime)
        {
            // A null action is rejected before any task is created.
            if (action == null)
            {
                throw new ArgumentNullException();
            }

            var delayedTask = new DelayedTask(action, delayedTime);
            delayedTask.Run();
            return delayedTask;
        }
    }
}
