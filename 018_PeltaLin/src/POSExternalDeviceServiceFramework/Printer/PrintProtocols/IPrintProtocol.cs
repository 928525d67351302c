/*
 * Produces the raw bytes of one print protocol message.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public interface IPrintProtocol
    {
        byte[] GetBytes();
    }
}
