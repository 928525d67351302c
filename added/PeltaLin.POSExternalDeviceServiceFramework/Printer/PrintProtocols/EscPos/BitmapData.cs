/*
 * Plain holder of a dot matrix. Nothing checks that Dots holds Width × Height bits.
 */
using System.Collections;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// 位图点阵数据：按行排列的黑点（true 为黑），以及点阵宽高
    /// </summary>
    public class BitmapData
    {
        public BitArray Dots { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
