/*
 * Draws an image into a target rectangle according to a WinForms ImageLayout, clipped to clipRect.
 * The graphics state is saved first and restored in finally, so the added clip never outlasts the
 * call, even when drawing throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    /// <summary>
    /// 按 WinForms 背景图布局方式在区域内绘制图片，超出 clipRect 的部分不绘制
    /// </summary>
    internal static class ImageHelper
    {
        public static void DrawImage(Graphics g, Image image, ImageLayout layout, Rectangle bounds, Rectangle clipRect)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            if (image == null)
                return;

            GraphicsState state = g.Save();
            try
            {
                g.SetClip(clipRect, CombineMode.Intersect);
                // Tile fills all of bounds with repeated copies. Translating the brush starts the
                // first tile at the corner of bounds rather than at the device origin.
                if (layout == ImageLayout.Tile)
                {
                    using (TextureBrush brush = new TextureBrush(image, WrapMode.Tile))
                    {
                        brush.TranslateTransform(bounds.X, bounds.Y);
                        g.FillRectangle(brush, bounds);
                    }
                    return;
                }

                // None, and any layout not listed, draws the image at natural size from the
                // top-left of bounds. Center gives negative offsets when the image is larger than
                // bounds, and the clip cuts off the overflow.
                Rectangle dest = new Rectangle(bounds.Location, image.Size);
                switch (layout)
                {
                    case ImageLayout.Center:
                        dest.X = bounds.X + (bounds.Width - image.Width) / 2;
                        dest.Y = bounds.Y + (bounds.Height - image.Height) / 2;
                        break;
                    case ImageLayout.Stretch:
                        dest = bounds;
                        break;
                    case ImageLayout.Zoom:
                        // Zoom keeps the aspect ratio. Bounds of 200×100 and an image of 400×100
                        // give a scale of 0.5 and a size of 200×50, placed 25 down to centre it.
                        double scale = Math.Min((double)bounds.Width / image.Width, (double)bounds.Height / image.Height);
                        dest.Size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                        dest.X = bounds.X + (bounds.Width - dest.Width) / 2;
                        dest.Y = bounds.Y + (bounds.Height - dest.Height) / 2;
                        break;
                }
                g.DrawImage(image, dest);
            }
            finally
            {
                g.Restore(state);
            }
        }
    }
}
