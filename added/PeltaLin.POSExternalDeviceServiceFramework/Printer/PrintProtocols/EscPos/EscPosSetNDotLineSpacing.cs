/*
 * Encodes line spacing from a single byte, so spacing is limited to 0–255 dots; 0x33 is the
 * character '3'.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// 设置行间距为 n 点 (ESC 3 n)
    /// </summary>
    public class EscPosSetNDotLineSpacing : EscPosCommand
    {
        private readonly byte dots;

        public EscPosSetNDotLineSpacing(byte n)
        {
            this.dots = n;
        }

        public override byte[] GetBytes()
        {
            return new byte[] { ESC, 0x33, dots };
        }
    }
}
