/*
 * Executor for serial/parallel printers that allows one retry. After the base failure handling, it
 * turns a task still in Fail into FailAndIgnoreShow before the task is saved.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintExecutorForSerialParallel : PrintExecutor
    {
        protected override int MaxRetryTimes
        {
            get
            {
                return 1;
            }
        }

        protected override void BeforeSaveFailTask(PrintTask task)
        {
            base.BeforeSaveFailTask(task);

            if (task.State == PrintState.Fail)
            {
                task.State = PrintState.FailAndIgnoreShow;
            }
        }
    }
}
