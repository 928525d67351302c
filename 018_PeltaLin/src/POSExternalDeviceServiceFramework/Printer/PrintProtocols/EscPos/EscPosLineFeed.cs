/*
 * Emits a single LF (0x0A), printing buffered data and feeding one line.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosLineFeed : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { (byte)'\x0a' };
        }
    }
}
