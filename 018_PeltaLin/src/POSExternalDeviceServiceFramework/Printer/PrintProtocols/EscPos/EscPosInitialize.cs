/*
 * Emits ESC @, resetting the printer to its power-on settings.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosInitialize : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { EscPosCommand.ESC, (byte)'@' };
        }
    }
}
