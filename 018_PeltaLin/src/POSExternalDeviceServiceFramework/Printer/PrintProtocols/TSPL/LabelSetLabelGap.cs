/*
 * Emits the TSPL GAP command with both distances suffixed by mm; the defaults 2 and 0 give "GAP
 * 2mm,0mm \r\n". Both values are doubles formatted with the current culture.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSetLabelGap : LabelCommand
    {
        public double VerticalDistance { get; set; } = 2;
        public double Deviation { get; set; } = 0;
        public LabelSetLabelGap() { }
        public LabelSetLabelGap(double verticalDistance, double deviation)
        {
            this.VerticalDistance = verticalDistance;
            this.Deviation = deviation;
        }
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("GAP {0}mm,{1}mm \r\n", this.VerticalDistance, this.Deviation));
        }
    }
}
