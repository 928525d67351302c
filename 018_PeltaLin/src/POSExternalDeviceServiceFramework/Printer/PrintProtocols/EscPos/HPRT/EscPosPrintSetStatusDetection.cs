/*
 * Returns a new fixed eight-byte sequence on each call. Its final byte, 0x31, is the only
 * difference from EscPosCloseStatusDetection.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.HPRT
{
    /// <summary>
    /// 打印机初始状态检查
    /// </summary>
    public class EscPosPrintSetStatusDetection : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { 0x1D, 0x28, 0x48, 0x03, 0x00, 0x31, 0x30, 0x31 };
        }
    }

}
