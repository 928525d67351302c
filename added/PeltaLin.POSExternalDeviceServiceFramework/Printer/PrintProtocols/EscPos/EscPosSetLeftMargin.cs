/*
 * Encodes the left-margin command. The 16-bit margin splits into low byte nL and high byte nH, so
 * 300 dots give nL 44 and nH 1.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// 设置左边距 (GS L nL nH)，单位为点
    /// </summary>
    public class EscPosSetLeftMargin : EscPosCommand
    {
        private readonly ushort margin;

        public EscPosSetLeftMargin(ushort margin)
        {
            this.margin = margin;
        }

        public override byte[] GetBytes()
        {
            return new byte[] { GS, (byte)'L', (byte)(margin % 256), (byte)(margin / 256) };
        }
    }
}
