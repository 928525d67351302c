/*
 * Turns one bitmap into a two-colour TSPL image command by running the same position and width
 * through two LabelColorImage passes. Each pass is prefixed with its own COLOR header. The first
 * pass keeps pixels the base LabelImage test accepts but that are not strongly coloured. The
 * second pass keeps only strongly coloured pixels, where the brightest channel exceeds green or
 * blue by more than 128.
 */
using System.Drawing;
using System.Text;
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 多颜色图片
    /// </summary>
    public class LabelMultiColorImage : LabelCommand
    {
        int x;

        int y;

        int width;

        int height;

        Bitmap data;
        //指令头
        private static readonly byte[] CT_ColorHeader0 = Encoding.UTF8.GetBytes("COLOR 0\r\n");
        //指令头
        private static readonly byte[] CT_ColorHeader1 = Encoding.UTF8.GetBytes("COLOR 1\r\n");
        /// <summary>
        /// 指令构造
        /// </summary>
        public LabelMultiColorImage(int x, int y, int width, Bitmap data)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.data = data;
        }

        /// <summary>
        /// 获取指令
        /// </summary>
        public override byte[] GetBytes()
        {
            LabelColorImage colorImage0 = new LabelColorImage(false, x, y, width, data);
            // The second pass is built from colorImage0.Data, not from the original bitmap, so it
            // reads whatever image the first pass exposes.
            LabelColorImage colorImage1 = new LabelColorImage(true, x, y, width, colorImage0.Data);
            byte[] data0 = colorImage0.GetBytes();
            byte[] data1 = colorImage1.GetBytes();
            // Header and body pairs are joined in order: the COLOR 0 block first, then the COLOR 1
            // block.
            return LabelImage.CombineByteArray(CT_ColorHeader0, data0, CT_ColorHeader1, data1);
        }
        /// <summary>
        /// 颜色处理图片
        /// </summary>
        private class LabelColorImage : LabelImage
        {
            private bool isMultiColor;
            /// <summary>
            /// 图片处理
            /// </summary>
            /// <param name="isMultiColor">是否为多颜色图片</param>
            public LabelColorImage(bool isMultiColor, int x, int y, int width, Bitmap data) : base(x, y, width, data)
            {
                this.isMultiColor = isMultiColor;
            }

            protected override bool IsValue(System.Drawing.Color color)
            {
                var r = color.R;
                var g = color.G;
                var b = color.B;

                // After these two steps r holds the largest of the three channels. For example,
                // (50, 200, 60) gives r = 200, and 200 - 60 = 140 > 128 marks the pixel as
                // coloured, while a grey such as (100, 100, 100) gives 0 and is not.
                if (r < g)
                    r = g;
                if (r < b)
                    r = b;
                var isMulti = r - g > 128 || r - b > 128;
                // Both passes share this test, and the flag decides which side of it a pass keeps.
                if (isMultiColor)
                    return isMulti;
                else
                    return !isMulti && base.IsValue(color);
            }
        }
    }
}
