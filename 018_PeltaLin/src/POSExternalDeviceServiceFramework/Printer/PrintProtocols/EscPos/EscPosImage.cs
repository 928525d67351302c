/*
 * Prints a bitmap as ESC/POS 24-dot bit-image bands. The first GetBytes call scales the source to
 * the target dot width, thresholds it to black and white by luminance, caches the result in data
 * and disposes the source. Later calls rebuild the bytes from the cached dots. Each band is ESC *
 * 33 with the width in dots, followed by three bytes per column, so every line feed prints a
 * 24-row strip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Drawing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosImage : EscPosCommand
    {
        // 位图候相关的要素应该从模板中取得, 三色的模板尚未出现,
        // 所以暂时就把占比写成常量来处理。
        private IEscPosImageSource imageSource;
        /// <summary>
        /// Cached dots. Once this is set, imageSource is null and every GetBytes call works from
        /// this alone.
        /// </summary>
        private BitmapData data;
        /// <summary>
        /// Serialises the first-call conversion so that concurrent GetBytes calls convert and
        /// dispose the source only once.
        /// </summary>
        public object ImageLcok = new object();

        public EscPosImage(IEscPosImageSource source, CellAlign align)
        {
            this.imageSource = source;
            this.Align = align;
        }

        public CellAlign Align
        {
            get;
            set;
        }

        public override byte[] GetBytes()
        {
            // A null source with no cached data yields an empty payload.
            if(imageSource == null && data == null)
            {
                return new byte[0];
            }

            lock (ImageLcok)
            {
                if (data == null)
                {
                    // 获取位图数据并释放数据源 #12179
                    data = GetBitmapData();
                    // The source is released right after conversion; a disposal failure is logged
                    // and printing continues.
                    var tmpImageSource = imageSource;
                    imageSource = null;
                    try
                    {
                        tmpImageSource.Dispose();
                    }
                    catch(Exception ex)
                    {
                        Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("[EscPosImage.GetBytes]图片源释放出现异常。", ex);
                    }
                }

                BitArray bitArray = data.Dots;
                int lineStart = 0;
                List<byte> buffer = new List<byte>();

                // Reset, then zero line spacing so consecutive 24-dot bands touch with no gap,
                // then one alignment setting for the whole image.
                buffer.AddRange(new EscPosInitialize().GetBytes());
                buffer.AddRange(new EscPosSetNDotLineSpacing(0).GetBytes());
                buffer.AddRange(new EscPosAlignment(Align).GetBytes());
                while (lineStart < data.Height)
                {
                    buffer.Add(ESC);
                    buffer.Add(42);
                    buffer.Add(33);
                    // nL and nH are the width in dots split into low and high bytes; for example,
                    // 570 gives 58 and 2.
                    buffer.Add((byte)(data.Width % 256));
                    buffer.Add((byte)(data.Width / 256));
                    for (int i = 0; i < data.Width; i++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            byte column = 0;
                            for (int j = 0; j < 8; j++)
                            {
                                // Since lineStart is a multiple of 24, this row is lineStart + 8k
                                // + j, and the most significant bit is the top dot of each byte.
                                int pixel = ((lineStart / 8 + k) * 8 + j) * data.Width + i;
                                bool flag = false;
                                // Rows past the image height fall outside the array and print
                                // white. For example, a height of 50 gives bands at 0, 24 and 48,
                                // with rows 50 to 71 blank.
                                if (pixel < bitArray.Length)
                                {
                                    flag = bitArray[pixel];
                                }

                                column += (byte)((flag ? 1 : 0) << (7 - j));
                            }
                            buffer.Add(column);
                        }
                    }
                    lineStart += 24;
                    buffer.AddRange(new EscPosLineFeed().GetBytes());
                }
                // The closing reset returns all printer settings, including line spacing, margin
                // and text style, to defaults for the commands that follow.
                buffer.AddRange(new EscPosInitialize().GetBytes());
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Target width in dots; zero or less falls back to 570.
        /// </summary>
        public int PointInRow { get; set; }


        /// <summary>
        /// Requires imageSource to still be set, so it works only before GetBytes has released the
        /// source.
        /// </summary>
        public BitmapData GetBitmapData()
        {
            BitArray bits;
            int height, width;
            lock (imageSource.ImageLock)
            {
                System.Drawing.Bitmap bmp = imageSource.ImageData;
                int imgCenterValue = 127;
                int i = 0;
                double perDot;
                if (this.PointInRow <= 0)
                {
                    // perDot is dots per source pixel. For example, a 285-pixel-wide image at the
                    // default width gets 2.0, giving 570 dots across and twice the pixel height.
                    perDot = 570 / ((double)bmp.Width);
                }
                else
                {
                    perDot = ((double)(PointInRow)) / bmp.Width;
                }

                int dotRow = (int)(bmp.Height * perDot);
                int dotColumn = (int)(bmp.Width * perDot);
                bits = new BitArray(dotColumn * dotRow);
                for (int y = 0; y < dotRow; y++)
                {
                    for (int x = 0; x < dotColumn; x++)
                    {
                        // Nearest-pixel sampling: each dot is mapped back to one source pixel.
                        int bmpx = (int)(x / perDot);
                        int bmpy = (int)(y / perDot);
                        Color color = bmp.GetPixel(bmpx, bmpy);
                        // Weighted luminance with 0.3/0.59/0.11; anything below 127 prints a dot.
                        // For example, pure red gives 76 and prints.
                        int c = (int)(color.R * 0.3 + color.G * 0.59 + color.B * 0.11);
                        bits[i] = (c < imgCenterValue) ? true : false;
                        i++;
                    }
                }
                height = (int)(bmp.Height * perDot);
                width = (int)(bmp.Width * perDot);
            }
            return new BitmapData() { Dots = bits, Height = height, Width = width };
        }
    }
}
