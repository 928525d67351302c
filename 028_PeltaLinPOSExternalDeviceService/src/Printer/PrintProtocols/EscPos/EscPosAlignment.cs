/*
 * Builds the ESC/POS justification command ESC a n: the constructor maps a CellAlign value to N (0
 * left, 1 center, 2 right), and GetBytes emits 1B 61 followed by N.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosAlignment: EscPosCommand
    {
        public EscPosAlignment(CellAlign align)
        {
            // The switch has no default, so any CellAlign other than these three leaves N at 0 and
            // prints left-aligned.
            switch (align)
            {
                case CellAlign.Left:
                    this.N = 0x00;
                    break;
                case CellAlign.Center:
                    this.N = 0x01;
                    break;
                case CellAlign.Right:
                    this.N = 0x02;
                    break;
            }
        }

        /// <summary>
        /// | D1 | D0 |     ASCII       | 十六进制 | 十进制 |
        /// +----+----+-----------------+----------+--------+
        /// | 0  |  0 | 左对齐            | 00       | 0      |
        /// +----+----+-----------------+----------+--------+
        /// | 0  |  1 | 居中             | 01       | 1      |
        /// +----+----+-----------------+--------+---+--------+
        /// | 1  | 0  | 右对齐            | 02       | 2      |
        /// +----+--- +-----------------+--------+---+--------+
        /// </summary>
        public byte N { get; set; }

        public override byte[] GetBytes()
        {
            // N is a public setter, so any change made to N after construction is what gets sent.
            return new byte[] { 0x1B, 0x61, this.N };
        }
    }
}
