/*
 * Returns the fixed bytes 29, 97, 15, given in decimal, as a new array on every call.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.XPrinter
{
    public class XPrinterEscPosQueryPrinterStatus : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { 29, 97, 15 };
        }
    }
}
