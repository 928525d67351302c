/*
 * Emits the TSPL CLS line ending in CR LF. ConvetToLabelCommand sends it after the setup commands
 * and before any content.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelCLS : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes("CLS\r\n");
        }
    }
}
