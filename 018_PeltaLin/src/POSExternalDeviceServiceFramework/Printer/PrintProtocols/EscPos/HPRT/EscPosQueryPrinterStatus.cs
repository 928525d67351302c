/*
 * Returns the fixed bytes 0x10 0x04 0x02 in a new array on every call.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.HPRT
{
    public class EscPosQueryPrinterStatus : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { 0x10, 0x04, 0x02 };
        }
    }
}
