/*
 * Draws black text on a GDI+ Graphics in two ways. One overload measures the text against the page
 * width, applies scaling and rotation through a transform and returns the measured rectangle. The
 * other draws a template cell's text inside its rectangle, using the cell's alignment and the
 * given margins.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Windows.Forms;
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    public class GDITextRenderer
    {
        public static RectangleF DrawText(System.Drawing.Printing.PrintDocument pd, Graphics g, float x, float y, 
            string content, Font font, int rotation = 0, int xMultiplication = 1, int yMultiplication = 1)
        {
            using (var sf = new StringFormat())
            {
                // The wrap width is the paper width minus x, so text that starts further right
                // wraps sooner. For example, width 300 and x 50 leave 250.
                var size = g.MeasureString(content, font, (int)(pd.DefaultPageSettings.PaperSize.Width - x), sf);
                var recF = new RectangleF(new PointF(x, y), size);
                // The matrix scales about (x, y) by translating there, scaling and translating
                // back. It then rotates about the centre of the measured box. The returned
                // rectangle is the unscaled, unrotated one.
                var mx = new System.Drawing.Drawing2D.Matrix();
                mx.Translate(x, y);
                mx.Scale(xMultiplication, yMultiplication);
                mx.Translate(-x, -y);
                mx.RotateAt(rotation, new PointF(x + size.Width / 2, y + size.Height / 2));
                g.Transform = mx;
                g.DrawString(content, font, Brushes.Black, recF, sf);
                // Resetting keeps the scale and rotation from affecting later drawing on the same
                // Graphics.
                g.ResetTransform();
                return recF;
            }
        }

        public static void DrawText(Graphics graphics, string content, Font font, RecF recf, CellAlign align, float marginLeft = 0, float marginTop=0)
        {
            var sf = new StringFormat();
            // Text is anchored at the top. An unlisted CellAlign leaves the horizontal alignment
            // at Near.
            sf.LineAlignment = StringAlignment.Near;
            switch (align)
            {
                case CellAlign.Left:
                    sf.Alignment = StringAlignment.Near;
                    break;
                case CellAlign.Center:
                    sf.Alignment = StringAlignment.Center;
                    break;
                case CellAlign.Right:
                    sf.Alignment = StringAlignment.Far;
                    break;
            }
            // Only the position is shifted by the margins. The size stays as given, so DrawString
            // wraps and clips the text inside the cell.
            var recF = new RectangleF(recf.x + marginLeft, recf.y + marginTop, recf.width, recf.height);
            graphics.DrawString(content, font, Brushes.Black, recF, sf);
        }
    }
}
