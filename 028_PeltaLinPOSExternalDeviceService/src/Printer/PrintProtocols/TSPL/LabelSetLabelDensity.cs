/*
 * Emits DENSITY with the stored value. The parameterless constructor, which ConvetToLabelCommand
 * uses, keeps 15. Values outside 0–15 are sent exactly as given.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 选择打印机碳带度
    /// </summary>
    public class LabelSetLabelDensity : LabelCommand
    {
        /// <summary>
        /// 打印机碳带密度    
        /// 0-15
        /// </summary>
        public double Density { get; set; } = 15;

        public LabelSetLabelDensity()
        {
        }

        public LabelSetLabelDensity(double density)
        {
            this.Density = density;
        }

        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes($"DENSITY {this.Density} \r\n");
        }
    }
}
