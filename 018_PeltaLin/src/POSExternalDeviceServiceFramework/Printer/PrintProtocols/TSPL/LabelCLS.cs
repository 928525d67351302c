/*
 * Emits the TSPL CLS command with CR LF, which ConvetToLabelCommand sends just before content.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelCLS : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes("CLS\r\n");
        }
    }
}
