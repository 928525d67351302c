/*
 * Emits the header of a TSPL BITMAP command. The width is given in bytes rounded up from dots, and
 * a trailing comma is left for the pixel bytes that follow.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelImage : LabelCommand
    {

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Mode { get; set; }

        public LabelImage(int x, int y, int width, int height, int mode)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Mode = mode;
        }

        public override byte[] GetBytes()
        {
            // A width of 100 dots rounds up to 104, which is 13 bytes.
            var realWidth = (Width + 7) / 8 * 8;
            var realHeight = Height;

            return Encoding.Default.GetBytes(string.Format("BITMAP {0},{1},{2},{3},{4},", X, Y, realWidth / 8, realHeight, Mode));
        }
    }
}
