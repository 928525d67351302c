/*
 * Gives how many milliseconds to wait for a printer state.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public interface IPrintStateWaitTime
    {
        int WaitMilliseconds { get; }
    }
}
