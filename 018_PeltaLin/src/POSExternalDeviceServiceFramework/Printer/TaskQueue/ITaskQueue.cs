/*
 * Exposes how many tasks are currently available in a queue.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    public interface ITaskQueue
    {
        int AvailableTaskCount { get; }
    }
}
