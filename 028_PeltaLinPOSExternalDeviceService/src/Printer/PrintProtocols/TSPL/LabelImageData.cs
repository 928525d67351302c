/*
 * Turns a bitmap into the packed monochrome bytes of a TSPL label image. GetBytes runs three steps
 * in order. It scales the bitmap to Width by Height, reduces every pixel in row-major order to 1
 * for dark or 0 for light, and then packs eight pixels into each byte. The p0 to p6 tables give
 * the bit weight for the first seven pixels of a group; the eighth pixel adds its 0 or 1 directly
 * as the lowest bit.
 */
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelImageData : LabelCommand
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int Mode { get; set; }
        public Bitmap Data { get; set; }

        private int[] p0 = { 0, 0x80 };
        private int[] p1 = { 0, 0x40 };
        private int[] p2 = { 0, 0x20 };
        private int[] p3 = { 0, 0x10 };
        private int[] p4 = { 0, 0x08 };
        private int[] p5 = { 0, 0x04 };
        private int[] p6 = { 0, 0x02 };

        public LabelImageData(int width, int height, Bitmap data)
        {
            Width = width;
            Height = height;
            Data = data;
        }

        public override byte[] GetBytes()
        {
            var resizeImage = this.ResizeImage(this.Data);

            var pixdata = this.bitmapToBWPix(resizeImage);
            var labelCmd = this.pixToLabelCmd(pixdata);

            return labelCmd;
        }

        public Bitmap ResizeImage(Bitmap bitmap)
        {
            return new Bitmap(bitmap, Width, Height);
        }

        public byte[] bitmapToBWPix(Bitmap mBitmap)
        {
            int offset = 0;
            var pix = new byte[Width * Height];
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    var color = mBitmap.GetPixel(x, y);
                    // Weighted luminance decides dark or light: (200,200,200) gives 200, above
                    // 160, so it becomes 0; (100,100,100) gives 100 and becomes 1.
                    int gray = (int)((color.R * 0.3) + (color.G * 0.59) + (color.B * 0.11));
                    if (gray > 160)
                    {
                        pix[offset] = 0;
                    }
                    else
                    {
                        pix[offset] = 1;
                    }
                    offset++;
                }
            }

            return pix;
        }

        public byte[] pixToLabelCmd(byte[] src)
        {
            // Integer division drops the last pixels when Width*Height is not a multiple of 8.
            var labelcmd = new byte[(int)(src.Length / 8)];
            for (int i = 0, offset = 0; i < labelcmd.Length; i++)
            {
                var data = (byte)(p0[src[offset]] + p1[src[offset + 1]] + p2[src[offset + 2]] + p3[src[offset + 3]] + p4[src[offset + 4]] + p5[src[offset + 5]] + p6[src[offset + 6]] + (src[offset + 7]));
                // The sum is inverted so dark pixels become 0 bits: pixels 1,0,0,0,0,0,0,1 sum to
                // 0x81 and are stored as 0x7E.
                labelcmd[i] = (byte)~(data);
                offset += 8;
            }

            return labelcmd;
        }
    }
}
