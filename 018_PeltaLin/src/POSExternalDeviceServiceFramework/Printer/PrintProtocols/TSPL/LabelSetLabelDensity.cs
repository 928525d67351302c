/*
 * Emits the TSPL DENSITY command from a double that defaults to 15, for example "DENSITY 15 \r\n";
 * the number is formatted with the current culture.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSetLabelDensity : LabelCommand
    {
        public double Density { get; set; } = 15;
        public LabelSetLabelDensity() { }
        public LabelSetLabelDensity(double density)
        {
            this.Density = density;
        }
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("DENSITY {0} \r\n", this.Density));
        }
    }
}
