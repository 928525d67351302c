/*
 * Encodes StringContent with SourceEncoding, then converts those bytes to DestinationEncoding,
 * which defaults to GBK. Characters the source encoding cannot represent are already replaced
 * before conversion. Encoding.Default is the default source, and what it is depends on the runtime
 * and system.
 */
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosPlainString : EscPosCommand
    {
        public Encoding SourceEncoding { get; set; }
        public Encoding DestinationEncoding { get; set; }
        public string StringContent { get; set; }

        public override byte[] GetBytes()
        {
            return Encoding.Convert(SourceEncoding, DestinationEncoding, SourceEncoding.GetBytes(StringContent));
        }

        public EscPosPlainString(string str)
        {
            this.StringContent = str;
            this.SourceEncoding = Encoding.Default;
            this.DestinationEncoding = this.GBK;
        }

        public EscPosPlainString(string str, Encoding source)
        {
            this.StringContent = str;
            this.SourceEncoding = source;
            this.DestinationEncoding = this.GBK;
        }

        public EscPosPlainString(string str, Encoding source, Encoding destination)
        {
            this.StringContent = str;
            this.SourceEncoding = source;
            this.DestinationEncoding = destination;
        }
    }
}
