/*
 * Border widths for the four sides of a block, with a style that defaults to DottedLine and that
 * BlockDriveCell sets to Full for template borders. ToThickness passes on only the widths, so
 * Style does not affect the Thickness.
 */
using System.Windows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 边框尺寸
    /// </summary>
    public class DriveBorderSize
    {
        /// <summary>
        /// 左边框尺寸
        /// </summary>
        public int Left { get; set; }
        /// <summary>
        /// 顶部边框尺寸
        /// </summary>
        public int Top { get; set; }
        /// <summary>
        /// 右边框尺寸
        /// </summary>
        public int Right { get; set; }
        /// <summary>
        /// 底部边框尺寸
        /// </summary>
        public int Bottom { get; set; }

        public DriveBorderStyle Style { get; set; } = DriveBorderStyle.DottedLine;

        public Thickness ToThickness()
        {
            return new Thickness(this.Left, this.Top, this.Right, this.Bottom);
        }
    }
}
