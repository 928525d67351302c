/*
 * Returns a new fixed eleven-byte sequence on each call. Its first three bytes match those of the
 * two status-detection commands.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.HPRT
{
    /// <summary>
    /// 打印结束
    /// </summary>
    public class EscPosPrintEnd : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { 0x1D, 0x28, 0x48, 0x06, 0x00, 0x30, 0x30, 0x31, 0x32, 0x33, 0x34 };
        }
    }

}
