/*
 * Turns a bitmap into the packed one-bit pixel bytes that follow a BITMAP header. GetBytes scales
 * the image to Width by Height and marks each pixel dark or light by luminance. It then packs
 * eight pixels into each byte and inverts every byte.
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
        /// <summary>
        /// Each pair is indexed by a pixel value of 0 or 1 and yields that pixel's bit, from 0x80
        /// down to 0x02. The eighth pixel is added directly as 0x01.
        /// </summary>
        int[] p0 = new int[] { 0, 0x80 };
        int[] p1 = new int[] { 0, 0x40 };
        int[] p2 = new int[] { 0, 0x20 };
        int[] p3 = new int[] { 0, 0x10 };
        int[] p4 = new int[] { 0, 0x08 };
        int[] p5 = new int[] { 0, 0x04 };
        int[] p6 = new int[] { 0, 0x02 };
        /// <summary>
        /// 标签打印数据
        /// </summary>
        /// <param name="width">单位：dot</param>
        /// <param name="height">单位：dot</param>
        /// <param name="data">基于打印分辨率的掩码位图（Bitmap）</param>
        public LabelImageData(int width, int height, Bitmap data)
        {
            Width = width;
            Height = height;
            Data = data;
        }

        public override byte[] GetBytes()
        {
            Bitmap resizeimg = ResizeImage(Data);
            byte[] _data = bitmapToBWPix(resizeimg);
            return pixToLabelCmd(_data);
        }

        public Bitmap ResizeImage(Bitmap bitmap)
        {
            return new Bitmap(bitmap, Width, Height);
        }

        public byte[] bitmapToBWPix(Bitmap mBitmap)
        {
            int pos = 0;
            Color clr;
            byte[] data = new byte[Width * Height];
            for (int i = 0; i < Height; i++)
            {
                for (int j = 0; j < Width; j++)
                {
                    clr = mBitmap.GetPixel(j, i);

                    // Weighted luminance above 160 counts as light (0) and anything else as dark
                    // (1). Pure white gives 255; pure red gives 76, so red prints dark.
                    if ((int)(clr.R * 0.3 + clr.G * 0.59 + clr.B * 0.11) > 160)
                    {
                        data[pos] = 0x00;
                    }
                    else
                    {
                        data[pos] = 0x01;
                    }
                    pos++;
                }
            }
            return data;
        }
        public byte[] pixToLabelCmd(byte[] src)
        {
            byte[] result = new byte[src.Length / 8];

            for (int i = 0, j = 0; i < result.Length; i++)
            {
                byte tmp = (byte)(p0[src[j + 0]] + p1[src[j + 1]] + p2[src[j + 2]] + p3[src[j + 3]] + p4[src[j + 4]] + p5[src[j + 5]] + p6[src[j + 6]] + src[j + 7]);
                // Pixels 1,0,0,0,0,0,0,1 pack to 0x81 and invert to 0x7E, so dark pixels end up as
                // zero bits.
                result[i] = (byte)~tmp;
                j += 8;
            }
            return result;
        }
    }
}
