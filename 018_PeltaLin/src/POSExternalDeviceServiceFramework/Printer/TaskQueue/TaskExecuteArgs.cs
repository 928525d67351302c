/*
 * Carries the result of one task run back to TaskQueue. A task either reports success, a plain
 * failure, or a failure with a delay, and the delay makes the queue put the task back at its head
 * and retry it later. Each instance starts out as a success, so a task that never calls a setter
 * counts as succeeded.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    public class TaskExecuteArgs
    {
        ITaskQueue queue;
        bool success;
        string errorMessage;
        /// <summary>
        /// TaskQueue passes this to Timer.Change as the due time in milliseconds. Only values above
        /// 0 cause a retry.
        /// </summary>
        int delayExecuteTicks;

        public TaskExecuteArgs(ITaskQueue queue)
        {
            this.queue = queue;
            SetSuccess();
        }

        /// <summary>
        /// 执行此任务的队列
        /// </summary>
        public ITaskQueue Queue { get { return queue; } }

        /// <summary>
        /// 是否执行成功
        /// </summary>
        public bool IsSuccess { get { return success; } }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string ErrorMessage { get { return errorMessage; } }

        /// <summary>
        /// 延时执行，-1表示不延时
        /// </summary>
        public int DelayExecuteTicks { get { return delayExecuteTicks; } }

        public void SetSuccess()
        {
            this.success = true;
            this.errorMessage = null;
            this.delayExecuteTicks = -1;
        }

        /// <summary>
        /// A delay of 0 or below fails the task without requeueing it; for example, SetFail("busy",
        /// 3000) retries after 3000 ms.
        /// </summary>
        public void SetFail(string errorMessage, int delayExecuteTicks)
        {
            this.success = false;
            this.errorMessage = errorMessage;
            this.delayExecuteTicks = delayExecuteTicks;
        }

        /// <summary>
        /// The delay is -1, so the failed task is dropped rather than retried.
        /// </summary>
        public void SetFail(string errorMessage)
        {
            SetFail(errorMessage, -1);
        }
    }
}
