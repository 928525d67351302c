/*
 * A byte protocol whose printer reply of ResponseLength bytes CheckState turns into a state and
 * message.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public interface IPrintStateProtocol : IPrintProtocol
    {
        EscPosReturnStateEnum CheckState(byte[] response, out CheckPrinterStateMessage message);

        int ResponseLength { get; }
    }
}
