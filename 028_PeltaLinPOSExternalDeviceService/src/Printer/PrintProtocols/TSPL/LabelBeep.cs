/*
 * Emits the TSPL BEEP line, ending in CR LF, in the system default encoding.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelBeep : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes("BEEP\r\n");
        }
    }
}
