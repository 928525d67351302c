/*
 * Draws text onto a GDI+ Graphics, either at a point with scaling and rotation, or inside a
 * template cell rectangle with alignment and colour.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    public class GDITextRenderer
    {
        /// <summary>
        /// 画文本
        /// </summary>
        /// <param name="rotation">旋转角度，按中心点顺时针</param>
        public static RectangleF DrawText(PrintDocument pd, Graphics g, float x, float y, string content, Font font, int rotation = 0, int xMultiplication = 1, int yMultiplication = 1)
        {
            using (StringFormat fmt = new StringFormat())
            {
                // The measured width is capped at the paper width minus x, so long text wraps
                // before that limit; rect takes the measured size.
                SizeF size = g.MeasureString(content, font, (int)(pd.DefaultPageSettings.PaperSize.Width - x), fmt);
                RectangleF rect = new RectangleF(new PointF(x, y), size);

                // The matrix is built in prepend order, so a point is first rotated about the
                // text's centre and then scaled by the multipliers about (x,y). For example,
                // xMultiplication 2 doubles the width while (x,y) stays put.
                Matrix matrix = new Matrix();
                matrix.Translate(x, y);
                matrix.Scale(xMultiplication, yMultiplication);
                matrix.Translate(-x, -y);
                matrix.RotateAt(rotation, new PointF(x + size.Width / 2, y + size.Height / 2));      //按文字lable的中心点旋转

                // Setting Transform replaces any existing transform, and ResetTransform afterwards
                // leaves identity, not the caller's transform. The returned rect is unscaled and
                // unrotated.
                g.Transform = matrix;
                g.DrawString(content, font, Brushes.Black, rect, fmt);
                g.ResetTransform();
                return rect;
            }
        }


        public static void DrawText(Graphics graphics, string content, Font font, RecF recf, CellAlign align, string colorString)
        {
            StringFormat stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Near;
            switch (align)
            {
                case CellAlign.Left:
                    stringFormat.Alignment = StringAlignment.Near;
                    break;
                case CellAlign.Center:
                    stringFormat.Alignment = StringAlignment.Center;
                    break;
                case CellAlign.Right:
                    stringFormat.Alignment = StringAlignment.Far;
                    break;
                default:
                    break;
            }
            // A null or empty colour uses black; the text wraps inside the rectangle with the same
            // alignment mapping as the image renderer.
            Brush brush = string.IsNullOrEmpty(colorString) ?
               Brushes.Black : new SolidBrush(ColorTranslator.FromHtml(colorString));

            RectangleF rectangleF = new RectangleF(recf.x, recf.y, recf.width, recf.height);
            graphics.DrawString(content,
                font,
                brush,
                rectangleF,
                stringFormat);
        }
    }
}
