/*
 * Carries a task's outcome back to its queue: success, an error message and a retry delay. It
 * starts out successful, and a delay of -1 means no retry.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    public class TaskExecuteArgs
    {
        private ITaskQueue queue;
        private bool success;
        private string errorMessage;
        private int delayExecuteTicks;

        public TaskExecuteArgs(ITaskQueue queue)
        {
            this.queue = queue;
            SetSuccess();
        }

        public ITaskQueue Queue { get { return queue; } }
        public bool IsSuccess { get { return success; } }
        public string ErrorMessage { get { return errorMessage; } }
        public int DelayExecuteTicks { get { return delayExecuteTicks; } }

        public void SetSuccess()
        {
            success = true;
            errorMessage = null;
            delayExecuteTicks = -1;
        }

        /// <summary>
        /// TaskQueue puts a failed task back at the head and waits only when this delay is greater
        /// than 0.
        /// </summary>
        public void SetFail(string errorMessage, int delayExecuteTicks)
        {
            success = false;
            this.errorMessage = errorMessage;
            this.delayExecuteTicks = delayExecuteTicks;
        }

        public void SetFail(string errorMessage)
        {
            SetFail(errorMessage, -1);
        }
    }
}
