/*
 * Print executor that sets the retry limit to 1 and changes how failed tasks are marked before
 * they are saved.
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
            // The base hook runs first so that its state changes are seen here; only Fail becomes
            // FailAndIgnoreShow, and any other state is kept.
            if (task.State == PrintState.Fail) task.State = PrintState.FailAndIgnoreShow;
        }
    }
}
