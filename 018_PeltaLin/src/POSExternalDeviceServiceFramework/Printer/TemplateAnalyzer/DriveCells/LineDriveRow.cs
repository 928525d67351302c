/*
 * Builds a horizontal rule as a WPF flow-document block. The DottedLine style uses a dashed black
 * rectangle outline; any other style uses a Border with only a top edge. Both use LineWeight as
 * the stroke thickness. Create wraps the block with 6 units of padding above and below.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using Brushes = System.Windows.Media.Brushes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 表示行
    /// </summary>
    [RequiredAttributes()]
    public class LineDriveRow : BlockDriveCell
    {
        public int LineWeight { get; set; } = 1;

        public DriveBorderStyle Style { get; set; } = DriveBorderStyle.DottedLine;

        protected override Block CreateBlockElement()
        {
            BlockUIContainer box = new BlockUIContainer();

            if (this.Style == DriveBorderStyle.DottedLine)
            {
                Rectangle rect = new Rectangle();
                // In WPF the dash array is measured in multiples of the stroke thickness, so 4, 4
                // gives dashes and gaps that grow with LineWeight.
                rect.StrokeDashArray = new System.Windows.Media.DoubleCollection(new double[] { 4.0, 4.0 });
                rect.Stroke = Brushes.Black;
                rect.StrokeThickness = this.LineWeight;
                box.Child = rect;
            }
            else
            {
                Border b = new Border();
                // Only the top edge has thickness, so the border draws a single solid line.
                b.BorderThickness = new Thickness(0, this.LineWeight, 0, 0);
                box.Child = b;
                b.BorderBrush = Brushes.Black;
            }

            return box;
        }

        /// <summary>
        /// Calls CreateBlockElement directly, then sets the vertical padding on the block it
        /// returns.
        /// </summary>
        public override Block Create()
        {
            Block val = this.CreateBlockElement();
            val.Padding = new Thickness(0, 6.0, 0, 6.0);

            return val;
        }
    }
}
