/*
 * Gives the delay, in milliseconds, before the next print retry.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public interface IPrintDelayRetry
    {
        int NextRetryMilliseconds { get; }
    }
}
