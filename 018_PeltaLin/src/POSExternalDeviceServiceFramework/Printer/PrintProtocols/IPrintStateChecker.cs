/*
 * Flags whether checking of the printer state should be skipped.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public interface IPrintStateChecker
    {
        bool IsIgnoreCheck { get; }
    }
}
