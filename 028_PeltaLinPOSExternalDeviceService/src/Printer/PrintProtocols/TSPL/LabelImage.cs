using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// Header for a TSPL BITMAP command. The raster bytes are not part of it; ConvetToLabelCommand
    /// adds them as a separate LabelImageData command right after.
    /// </summary>
    public class LabelImage : LabelCommand
    {
        /// <summary>
        /// 图片起始坐标x，单位:点
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// 图片起始坐标y，单位:点
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// 图片宽度 必须为 8 的分辨率
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 图片高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 0-未压缩的，1-压缩的
        /// </summary>
        public int Mode { get; set; }

        //bitmap X, Y, WIDTH, HEIGHT, MODE, DATA
        /// <summary>
        /// 打印位图
        /// </summary>
        /// <param name="x">图片起始坐标x，单位:点</param>
        /// <param name="y">图片起始坐标y，单位:点</param>
        /// <param name="width">图片宽度 必须为 8 的分辨率</param>
        /// <param name="height">图片高度</param>
        /// <param name="mode">0-未压缩的，1-压缩的</param>
        public LabelImage(int x, int y, int width, int height, int mode)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
            this.Mode = mode;
        }

        public override byte[] GetBytes()
        {
            //根据上层给出的图片像素宽度 是8的倍数 则不用调整
            int width = (this.Width + 7) / 8 * 8;
            // Width is rounded up to a whole byte of dots, for example 100 becomes 104, and is
            // sent in bytes (104 / 8 = 13). Height is sent as given, in dots.
            int height = this.Height;
            // The header ends with a comma and no line break, so the bitmap data must come
            // directly after it in the stream.
            byte[] _header = System.Text.Encoding.Default.GetBytes($"BITMAP {this.X},{this.Y},{width / 8},{height},{this.Mode},");
            return _header;
        }
    }
}
