/*
 * Returns a new fixed eight-byte sequence on each call. It differs from
 * EscPosPrintSetStatusDetection only in its last byte.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.HPRT
{
    /// <summary>
    /// 关闭状态检查
    /// </summary>
    public class EscPosCloseStatusDetection : EscPosCommand
    {
        public override byte[] GetBytes()
        {
            return new byte[] { 0x1D, 0x28, 0x48, 0x03, 0x00, 0x31, 0x30, 0x30 };
        }
    }

}
