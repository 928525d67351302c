/*
 * Formats a REVERSE command for the x, y, width, height region, ending with CRLF and encoded with
 * the system default encoding.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
	public class LabelSetBgColor: LabelCommand
	{
		int x,y, width, height;
		
		public LabelSetBgColor(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		
		public override byte[] GetBytes()
		{
			string temp = string.Format("REVERSE {0},{1},{2},{3}\r\n", this.x, this.y, this.width, this.height);
			byte[] bytes = System.Text.Encoding.Default.GetBytes(temp);
			return bytes;
		}
	}
}
