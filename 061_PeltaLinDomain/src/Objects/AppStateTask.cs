/*
 * Wraps an action as a background task tied to one application state and keeps a static, shared
 * pool of such tasks. SetTasksToPool replaces the whole pool, and GetTasks returns the pooled
 * tasks that match a given state. Execute runs the wrapped action and logs any exception instead
 * of letting it escape the worker thread.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 应用程序特定状态的任务类
    /// </summary>
    public class AppStateTask : IBackgroundTask
    {
        /// <summary>
        /// level defaults to 1; BackgroundTaskExecutor.Execute runs tasks with higher levels first.
        /// </summary>
        public AppStateTask(Action exeAction, ApplicationState runInApplicationState, int level = 1)
        {
            this.TaskLevel = level;
            this.ExeAction = exeAction;
            this.RunInApplicationState = runInApplicationState;
        }

        /// <summary>
        /// 任务执行优先级（数值越大优先级越高）
        /// </summary>
        public int TaskLevel { get; private set; }
        private Action ExeAction { get; set; }

        public ApplicationState RunInApplicationState { get; private set; }
        public void Execute()
        {
            try
            {
                if (ExeAction != null)
                    ExeAction();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("后台任务执行失败！" + ex.ToString());
            }
        }

        /// <summary>
        /// Starts empty, so GetTasks works before any pool is set; after SetTasksToPool(null),
        /// GetTasks returns an empty array.
        /// </summary>
        private static IEnumerable<AppStateTask> tasksInPool = new AppStateTask[0];
        public static void SetTasksToPool(IEnumerable<AppStateTask> tasks)
        {
            tasksInPool = tasks;
        }
        public static IEnumerable<IBackgroundTask> GetTasks(ApplicationState state)
        {
            if (tasksInPool == null)
                return new IBackgroundTask[0];
            // ToList materializes the matches now, so a later SetTasksToPool does not change a
            // list already handed out.
            return tasksInPool.Where(o => o.RunInApplicationState == state).Select(o => o as IBackgroundTask).ToList();
        }

    }
}
