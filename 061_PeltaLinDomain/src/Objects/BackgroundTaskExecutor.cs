/*
 * Runs background tasks on threads created by ThreadManager, in one of two ways. Execute runs a
 * one-shot batch sorted by descending TaskLevel. LoopExecute starts a scheduler that repeatedly
 * picks the unfinished task with the earliest NextExecuteTime, sleeps until that task is due and
 * runs it. A loop thread is keyed by loopId, so if ThreadManager already reports a thread for that
 * id, LoopExecute returns without starting another. The loop moves on only as each task pushes its
 * NextExecuteTime forward (LoopBackgroundTask.Execute does so), and it ends once every task
 * reports Finish or the set is empty.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PeltaLin.Domain.Objects
{
    public class BackgroundTaskExecutor
    {
        /// <summary>
        /// 通过工作线程执行后台任务的方法
        /// </summary>
        /// <param name="tasks">后台任务集合</param>
        /// <param name="threadPriority">线程优先权</param>
        public static void Execute(IEnumerable<IBackgroundTask> tasks, System.Threading.ThreadPriority threadPriority = System.Threading.ThreadPriority.Normal)
        {
            // The task sequence becomes the thread's start state and is cast back in
            // RunTaskAction.
            Thread thread = ThreadManager.CreateBackgroundThread(RunTaskAction, threadPriority);
            thread.Start(tasks);
        }

        private static void RunTaskAction(object state)
        {
            // Any other state, including null, is ignored and the thread simply ends.
            if (state != null && state is IEnumerable<IBackgroundTask>)
            {
                IEnumerable<IBackgroundTask> tasks = state as IEnumerable<IBackgroundTask>;
                // Runs from a sorted copy, so a level 3 task runs before a level 1 task;
                // OrderByDescending is stable, so equal levels keep their incoming order.
                tasks = tasks.OrderByDescending(o => o.TaskLevel).ToList();
                foreach (var task in tasks)
                    task.Execute();
            }
        }

        #region 轮询任务
        /// <summary>
        /// 通过工作线程执行后台任务的方法
        /// </summary>
        /// <param name="tasks">后台任务集合</param>
        /// <param name="threadPriority">线程优先权</param>
        public static void LoopExecute(string loopId, IEnumerable<ILoopBackgroundTask> tasks, System.Threading.ThreadPriority threadPriority = System.Threading.ThreadPriority.Normal)
        {
            if (ThreadManager.ContainsBackgroundThread(loopId))
                return;

            Thread thread = ThreadManager.CreateBackgroundThread(LoopRunTaskAction, threadPriority, loopId: loopId);
            thread.Start(tasks);
        }

        private static void LoopRunTaskAction(object state)
        {
            if (state != null && state is IEnumerable<ILoopBackgroundTask>)
            {
                IEnumerable<ILoopBackgroundTask> tasks = state as IEnumerable<ILoopBackgroundTask>;

                ILoopBackgroundTask item;

                // The pick is re-queried on every pass, so changes a task makes to Finish or
                // NextExecuteTime during Execute affect the next choice.
                while (GetCurrentLoopTask(tasks, out item))
                {
                    //获取时间轮询线程执行间隔
                    var span = item.NextExecuteTime - DateTime.Now;
                    // An overdue task (negative span) runs immediately; for example, a task due
                    // 200 ms ago is not slept for at all.
                    if (span > TimeSpan.Zero)
                    {
                        //当前线程休眠时间
                        Thread.Sleep(span);
                    }
                    //执行时间轮询任务
                    item.Execute();
                }
            }
        }

        /// <summary>
        /// 获取下一个需要执行任务，从所有任务中获取nextExecuteTime值最小的任务
        /// </summary>
        /// <param name="tasks"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private static bool GetCurrentLoopTask(IEnumerable<ILoopBackgroundTask> tasks, out ILoopBackgroundTask task)
        {
            // OrderBy is stable, so a tie on NextExecuteTime goes to the earlier task in the
            // sequence; null means nothing unfinished is left.
            task = tasks.Where(o => o.Finish == false).OrderBy(o => o.NextExecuteTime).FirstOrDefault();//获取距当前最近时间的对象
            return task != null;
        }

        #endregion
    }
}
