/*
 * Emits the TSPL text command "PRINT 1" followed by CR LF, encoded with the system default
 * encoding.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelPrint : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes("PRINT 1\r\n");
        }
    }
}
