/*
 * Emits the single form-feed byte 0x0C with no parameters.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosLineFeedToLabelMark : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { (byte)'\x0c' };
        }
    }
}
