/*
 * Produces only the header text of a BITMAP command, ending in a comma. The width is rounded up to
 * whole bytes, and the height is scaled by the same ratio; no image data follows.
 */
using System;
using System.Text;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
	[Obsolete]
	public class LabelImage2 : LabelCommand
	{
		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int Mode { get; set; }
		
		public LabelImage2(int x, int y, int width, int height, int mode)
        {
			this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
            this.Mode = mode;
        }
        
        public override byte[] GetBytes()
        {
			// BITMAP命令的宽度必须是8的倍数
			int newWidth = (Width + 7) / 8 * 8;
			
			// Width 10 rounds to 16, sending 2 bytes per row, and height 20 becomes 20*16/10 = 32.
			// A zero width gives height 0 instead of a division error.
			int newHeight = Width == 0 ? 0 : Height * newWidth / Width;
			
			byte[] bytes = System.Text.Encoding.Default.GetBytes(string.Format("BITMAP {0},{1},{2},{3},{4},", this.X, this.Y, newWidth/8, newHeight, this.Mode));
		    
			return bytes;
        }
	}
}
