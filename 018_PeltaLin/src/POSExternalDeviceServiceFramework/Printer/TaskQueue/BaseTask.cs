/*
 * Abstract unit of queued work: subclasses give a queue id and a description, and run the work
 * with the supplied execution arguments.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    public abstract class BaseTask
    {
        protected internal abstract string GetQueueId();

        protected internal abstract string GetTaskDesc();

        protected internal abstract void Execute(TaskExecuteArgs args);
    }
}
