/*
 * Emits GAP with the vertical distance and the offset, both in millimetres. The defaults that
 * ConvetToLabelCommand uses give GAP 2mm,0mm. Both doubles are formatted in the current culture,
 * so under a comma-decimal culture 2.5 is written 2,5.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSetLabelGap : LabelCommand
    {
        /// <summary>
        /// 两个相邻标签之间的垂直距离
        /// mm
        /// </summary>
        public double VerticalDistance { get; set; } = 2;

        /// <summary>
        /// 垂直间隔的偏移值（mm）
        /// 默认值：0
        /// </summary>
        public double Deviation { get; set; } = 0;

        public LabelSetLabelGap()
        {

        }

        public LabelSetLabelGap(double verticalDistance, double deviation)
        {
            this.VerticalDistance = verticalDistance;
            this.Deviation = deviation;
        }

        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes($"GAP {this.VerticalDistance}mm,{this.Deviation}mm \r\n");
        }
    }
}
