/*
 * Reports whether the main print data was sent and success was received.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public interface IPrintMainDataProtocol
    {
        bool IsMainDataSent { get; }
        bool IsSuccessReceived { get; }
    }
}
