/*
 * Emits the TSPL BEEP command with CR LF; ConvetToLabelCommand sends it during setup.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelBeep : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes("BEEP\r\n");
        }
    }
}
