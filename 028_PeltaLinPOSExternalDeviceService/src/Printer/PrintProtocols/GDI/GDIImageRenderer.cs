/*
 * Draws images and barcodes for the GDI print path. DrawBarcodeImg turns the cell alignment into a
 * StringFormat, converts the cell size to pixels, asks BarCodeProvider for a bitmap of that size
 * and draws it at the cell position plus the margins. DrawImg stretches a given bitmap into the
 * cell rectangle.
 */
using System;
using System.Drawing;
using PeltaLin.Infrastructure.Barcode;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    class GDIImageRenderer
    {
        /// <summary>
        /// ImageHelper centers the image in the rectangle rounded to whole units. The unrounded
        /// float rectangle is what gets returned.
        /// </summary>
        public static RectangleF DrawText(System.Drawing.Printing.PrintDocument pd, Graphics g, float x, float y, float width, float height, Image img)
        {
            var recF = new RectangleF(x, y, width, height);
            var rec = Rectangle.Round(recF);
            ImageHelper.DrawImage(g, img, System.Windows.Forms.ImageLayout.Center, rec, rec);
            return recF;
        }

        public static void DrawBarcodeImg(Graphics graphics,string content, Font font,RecF recf,CellAlign align, float marginLeft = 0, float marginTop = 0)
        {
            var sf = new StringFormat();
            // Text is anchored at the top. An unlisted CellAlign leaves Alignment at the
            // StringFormat default, which is Near.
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
            int imgWidth = 0;
            int imgHeight = 0;
            // In millimetres, the cell size becomes device pixels. For example, 50 mm at DpiX 203
            // gives 50 × 203 / 25.4 ≈ 399.6, which is truncated to 399. Other units are taken as
            // pixel sizes already and rounded by Convert.ToInt32.
            switch (graphics.PageUnit)
            {
                case GraphicsUnit.Millimeter:
                    float inch = 25.4f;
                    imgWidth = (int)(recf.width * graphics.DpiX / inch);
                    imgHeight = (int)(recf.height * graphics.DpiY / inch);
                    break;
                default:
                    imgWidth = Convert.ToInt32(recf.width);
                    imgHeight = Convert.ToInt32(recf.height);
                    break;
            }

            // The bitmap is disposed once drawn. It is placed at the cell's top-left plus the
            // margins, with no target size.
            using (Bitmap iCodeImage = BarCodeProvider.Intance.CreateBarCodeImage(graphics, content, font, imgWidth, imgHeight, sf))
            {
                graphics.DrawImage(iCodeImage, new PointF(recf.x + marginLeft, recf.y + marginTop));
            }
        }

        public static void DrawImg(Graphics graphics, Bitmap bmp, RecF recf, float marginLeft = 0, float marginTop = 0)
        {
            // A null bitmap draws nothing.
            if (bmp == null)
                return;

            // Here the bitmap is scaled to fill the cell rectangle, measured in the page unit.
            graphics.DrawImage(bmp, new RectangleF(recf.x + marginLeft, recf.y + marginTop, recf.width, recf.height));
        }
    }
}
