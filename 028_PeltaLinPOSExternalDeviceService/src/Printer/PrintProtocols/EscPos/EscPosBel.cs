/*
 * Emits the fixed four bytes 1B 42 02 01 that the class comment names as a beep.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// 发出嘟嘟声
    /// </summary>
    public class EscPosBel : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { 0x1B, 0x42, 0x02, 0x01 };
        }
    }
}
