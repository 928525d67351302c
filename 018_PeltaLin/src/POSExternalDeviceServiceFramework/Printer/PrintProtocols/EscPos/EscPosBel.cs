/*
 * Emits the fixed sequence ESC B 2 1 (0x1B 0x42 0x02 0x01) and has no settings.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosBel : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { 0x1B, 0x42, 0x02, 0x01 };
        }
    }
}
