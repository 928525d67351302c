/*
 * Exposes a queue's available task count as a single read-only value.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    public interface ITaskQueue
    {
        int AvailableTaskCount { get; }
    }
}
