/*
 * A horizontal rule block. DottedLine draws a Rectangle dashed 4 on and 4 off at LineWeight
 * thickness; any other style draws a Border with only a top edge of LineWeight. Create replaces
 * the base styling and sets only 6 units of top and bottom padding, so Margin, BorderSize,
 * LineHeight and Align do not affect the line.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 行块元素
    /// </summary>
    public class LineDriveRow : BlockDriveCell
    {
        /// <summary>
        /// 线条样式
        /// </summary>
        public DriveBorderStyle Style { get; set; } = DriveBorderStyle.DottedLine;
        /// <summary>
        /// 线条粗细
        /// </summary>
        public int LineWeight { get; set; } = 1;
        protected override Block CreateBlockElement()
        {
            var bu = new BlockUIContainer();
            if (Style == DriveBorderStyle.DottedLine)
            {
                Rectangle rect = new Rectangle();
                rect.StrokeDashArray = new DoubleCollection() { 4, 4 };
                rect.Stroke = Brushes.Black;
                rect.StrokeThickness = LineWeight;
                bu.Child = rect;
            }
            else
            {
                Border line = new Border();
                line.BorderThickness = new Thickness(0, LineWeight, 0, 0);
                bu.Child = line;
                line.BorderBrush = Brushes.Black;
            }
            return bu;
        }
        public override Block Create()
        {
            var block = this.CreateBlockElement();
            block.Padding = new Thickness { Top = 6, Bottom = 6 };
            return block;
        }
    }
}
