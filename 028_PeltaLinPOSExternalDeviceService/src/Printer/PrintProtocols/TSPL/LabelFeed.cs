/*
 * Emits a TSPL FEED line with the stored distance. The double is formatted in the current culture,
 * so under a comma-decimal culture 1.5 is written as 1,5.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelFeed : LabelCommand
    {
        /// <summary>
        /// 走纸距离
        /// </summary>
        public double Distance { get; set; }

        public LabelFeed(double distance)
        {
            this.Distance = distance;
        }

        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes($"FEED {this.Distance}\r\n");
        }
    }
}
