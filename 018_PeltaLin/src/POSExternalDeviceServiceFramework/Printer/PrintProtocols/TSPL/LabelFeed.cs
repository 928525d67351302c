/*
 * Emits a TSPL FEED command whose argument is the distance formatted as text, for example FEED 2.5
 * with CR LF.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelFeed : LabelCommand
    {
        public double Distance { get; set; }

        public LabelFeed(double distance)
        {
            Distance = distance;
        }

        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("FEED {0}\r\n", Distance));
        }
    }
}
