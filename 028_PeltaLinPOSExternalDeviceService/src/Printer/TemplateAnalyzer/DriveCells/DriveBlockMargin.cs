/*
 * Integer spacing on four sides, turned into a WPF Thickness in left, top, right, bottom order.
 */
using System.Windows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    public class DriveBlockMargin
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public Thickness ToThickness()
        {
            return new Thickness(this.Left, this.Top, this.Right, this.Bottom);
        }
    }
}
