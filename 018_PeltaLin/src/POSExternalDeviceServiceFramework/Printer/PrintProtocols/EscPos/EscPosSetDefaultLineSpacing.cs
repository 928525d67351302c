/*
 * Emits ESC 2, restoring the printer's default line spacing.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosSetDefaultLineSpacing : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { ESC, 0x32 };
        }
    }
}
