/*
 * Emits SIZE with width and height in millimetres, followed by a space and CR LF.
 * ConvetToLabelCommand builds it from PageWidth and PageHeight, so a 60 by 40 document gives SIZE
 * 60mm,40mm.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 设置打印纸张标签尺寸
    /// </summary>
    public class LabelSetLabelSize : LabelCommand
    {
        /// <summary>
        /// 标签宽度
        /// mm
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 标签高度
        /// mm
        /// </summary>
        public double Height { get; set; }

        public LabelSetLabelSize(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }

        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes($"SIZE {Width}mm,{Height}mm \r\n");
        }
    }
}
