/*
 * Emits only a CR LF pair, in the system default encoding, as a command of its own.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelNewLine : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes("\r\n");
        }
    }
}
