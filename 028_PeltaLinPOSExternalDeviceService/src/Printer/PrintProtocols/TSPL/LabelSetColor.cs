/*
 * Emits a COLOR line whose argument is 1 for multi-colour and 0 otherwise, CRLF-terminated and in
 * the default encoding.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
	public class LabelSetColor : LabelCommand
	{
		bool isMultiColor;
		
		public LabelSetColor(bool isMultiColor)
		{
			this.isMultiColor = isMultiColor;
		}
		
		public override byte[] GetBytes()
		{
			return System.Text.Encoding.Default.GetBytes(string.Format("COLOR {0}\r\n", this.isMultiColor ? "1" : "0"));
		}
	}
}
