/*
 * Emits only a CR LF pair as its own command, in the system default encoding.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelNewLine : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("\r\n"));
        }
    }
}
