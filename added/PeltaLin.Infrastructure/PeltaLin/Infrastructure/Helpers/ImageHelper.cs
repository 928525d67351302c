using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PeltaLin.Infrastructure.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// Draws the image into bounds with a Windows Forms background layout, clipped to clipRect.
        /// </summary>
        public static void DrawImage(Graphics g, Image image, ImageLayout layout, Rectangle bounds, Rectangle clipRect)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }
            if (image == null)
            {
                return;
            }
            if (layout == ImageLayout.Tile)
            {
                using (var brush = new TextureBrush(image, WrapMode.Tile))
                {
                    g.FillRectangle(brush, clipRect);
                }
                return;
            }
            Rectangle target;
            switch (layout)
            {
                case ImageLayout.Stretch:
                    target = bounds;
                    break;
                case ImageLayout.Center:
                    target = new Rectangle(bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
                    break;
                case ImageLayout.Zoom:
                    float scale = Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height);
                    int width = (int)(image.Width * scale), height = (int)(image.Height * scale);
                    target = new Rectangle(bounds.X + (bounds.Width - width) / 2, bounds.Y + (bounds.Height - height) / 2, width, height);
                    break;
                default:
                    target = new Rectangle(bounds.Location, image.Size);
                    break;
            }
            Region clip = g.Clip;
            g.SetClip(clipRect, CombineMode.Intersect);
            g.DrawImage(image, target);
            g.Clip = clip;
        }
    }
}
