/*
 * Outcome of one KDS execution: none, success, or failure with or without retry.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    public enum KdsExecuteStatus
    {
        None = 0,
        Success = 1,
        FailAndRetry = 2,
        FailAndFinished = 3
    }
}
