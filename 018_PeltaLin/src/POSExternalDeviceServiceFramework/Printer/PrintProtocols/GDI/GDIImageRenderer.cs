/*
 * Draws image-like cells: plain bitmaps, barcode bitmaps and EAN13 barcodes. The barcode methods
 * first turn the cell rectangle into a pixel size and have a separate generator build the bitmap.
 * They then either stretch it into the rectangle or draw it at its natural size from the top-left
 * corner.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Barcode;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    class GDIImageRenderer
    {
        /// <summary>
        /// 在指定区域居中绘制图片
        /// </summary>
        public static RectangleF DrawText(PrintDocument pd, Graphics g, float x, float y,float width, float height,Image img)
        {
            RectangleF rect = new RectangleF(x, y, width, height);
            // The image is drawn into the rounded rectangle, but the unrounded one is returned.
            Rectangle rectangle = Rectangle.Round(rect);

            ImageHelper.DrawImage(g, img, System.Windows.Forms.ImageLayout.Center, rectangle, rectangle);
            return rect;
        }


        /// <summary>
        /// 绘制EAN13格式条码
        /// </summary>
        public static void DrawEAN13BarcodeImage(Graphics graphics, string content, Font font, RecF recf, bool useFixWidth, CellAlign align, string colorString)
        {
            int width, height;
            // In millimetre page units the size becomes device pixels as mm × DpiX / 25.4,
            // truncated, so 40 mm at 203 dpi gives 319. In any other unit the value is rounded and
            // used as is.
            if (graphics.PageUnit == GraphicsUnit.Millimeter)
            {
                float tmpf = 25.4f;
                width = (int)(recf.width * graphics.DpiX / tmpf);
                height = (int)(recf.height * graphics.DpiY / tmpf);
            }
            else
            {
                width = Convert.ToInt32(recf.width);
                height = Convert.ToInt32(recf.height);
            }
            using (Image image = EAN13.CreateImage(graphics, content, font, new Size(width, height)))
            {
                // With fixed width the image is stretched into recf. Otherwise DrawImage at a
                // point uses the image's own size and resolution, so the result may overrun or
                // fall short of recf.
                if (useFixWidth)
                {
                    graphics.DrawImage(image, new RectangleF(recf.x, recf.y, recf.width, recf.height));
                }
                else
                {
                    graphics.DrawImage(image, new PointF(recf.x, recf.y));
                }
            }
        }


        public static void DrawBarcodeImg(Graphics graphics, string content, Font font, RecF recf,bool useFixedWidth, CellAlign align,string colorString)
        {
            var stringFormat = GetStringFormat(align);

            int width, height;
            if (graphics.PageUnit == GraphicsUnit.Millimeter)
            {
                float tmpf = 25.4f;
                width = (int)(recf.width * graphics.DpiX / tmpf);
                height = (int)(recf.height * graphics.DpiY / tmpf);
            }
            else
            {
                width = Convert.ToInt32(recf.width);
                height = Convert.ToInt32(recf.height);
            }
            // A null or empty colour means black bars; the background is always white.
            Color color = string.IsNullOrEmpty(colorString) ?
                Color.Black : ColorTranslator.FromHtml(colorString);
            // The StringFormat built from the cell alignment is passed to the generator along with
            // the pixel size.
            using (Bitmap bmp = BarCodeProvider.Intance.CreateBarCodeImage(graphics, content, font, Color.White, color, width, height, stringFormat))
            {
                if (useFixedWidth)
                {
                    graphics.DrawImage(bmp, new RectangleF(recf.x, recf.y, recf.width, recf.height));
                }
                else
                {
                    graphics.DrawImage(bmp, new PointF(recf.x, recf.y));
                }
            }
        }


        public static void DrawImg(Graphics graphics, Bitmap bmp, RecF recf)
        {
            // A null bitmap draws nothing; any other bitmap is stretched to fill recf.
            if (bmp == null)
            {
                return;
            }
            graphics.DrawImage(bmp, new RectangleF(recf.x, recf.y, recf.width, recf.height));
        }

        public static StringFormat GetStringFormat(CellAlign align)
        {
            StringFormat stringFormat = new StringFormat();
            // Text starts at the top of the area. Left, Center and Right map to Near, Center and
            // Far, and any other value keeps the default Near.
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
            return stringFormat;
        }
    }
}
