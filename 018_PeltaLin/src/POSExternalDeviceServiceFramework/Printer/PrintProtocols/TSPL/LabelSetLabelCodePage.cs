/*
 * Emits the TSPL CODEPAGE command, for example "CODEPAGE 437 \r\n" for the default 437, with a
 * space before CR LF, in the system default encoding.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSetLabelCodePage : LabelCommand
    {
        public int CodePage { get; set; } = 437;
        public LabelSetLabelCodePage() { }
        public LabelSetLabelCodePage(int codePage)
        {
            this.CodePage = codePage;
        }
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("CODEPAGE {0} \r\n", this.CodePage));
        }
    }
}
