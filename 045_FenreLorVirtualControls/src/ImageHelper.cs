using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FenreLor.VirtualControls
{
    /// <summary>
    /// Stateless helper that loads images from disk and paints them into a rectangle using a
    /// WinForms ImageLayout.
    /// </summary>
    [Serializable]
    public class ImageHelper
    {
        /// <summary>
        /// Load image from local path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static System.Drawing.Image GetImageFormPath(string filePath)
        {
            // A path that does not exist yields null rather than an exception, so callers must
            // check the result for null.
            System.Drawing.Image image = null;
            if(System.IO.File.Exists(filePath))
            {
                using(var stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    var memory = new System.IO.MemoryStream();
                    stream.CopyTo(memory);
                    memory.Position = 0;
                    image = System.Drawing.Image.FromStream(memory);
                    stream.Close();
                    stream.Dispose();
                }

                return image;
            }

            return null;
        }

        /// <summary>
        /// Convenience overload that draws with no scroll offset and a left-to-right layout.
        /// </summary>
        public static void DrawImage(System.Drawing.Graphics g, System.Drawing.Image image, System.Windows.Forms.ImageLayout backgroundImageLayout, System.Drawing.Rectangle bounds, System.Drawing.Rectangle clipRect)
        {
            DrawImage(g, image, backgroundImageLayout, bounds, clipRect, System.Drawing.Point.Empty, System.Windows.Forms.RightToLeft.No);
        }

        /// <summary>
        /// Draws an image onto a graphics canvas respecting the settings of the underlying Image using the specified layout
        /// adjusting the underlying image according to the scrolloffset specified. 
        /// </summary>
        /// <param name="graphics">The destination graphics.</param>
        /// <param name="image">The backgroundimage to draw.</param>
        /// <param name="backgroundImageLayout">The backgroundImageLayout layout to use to draw the image.</param>
        /// <param name="bounds">The area in which the backgroundimage should be drawn.</param>
        /// <param name="clipRect">The clipping rectangle.</param>
        /// <param name="scrollOffset">The scroll offset of the window with the backgroundimage.</param>
        public static void DrawImage(System.Drawing.Graphics g, System.Drawing.Image image, System.Windows.Forms.ImageLayout backgroundImageLayout, System.Drawing.Rectangle bounds, System.Drawing.Rectangle clipRect, System.Drawing.Point scrollOffset)
        {
            DrawImage(g, image, backgroundImageLayout, bounds, clipRect, scrollOffset, System.Windows.Forms.RightToLeft.No);
        }

        /// <summary>
        /// Draws an image onto a graphics canvas respecting the settings of the underlying Image using the specified layout
        /// adjusting the underlying image according to the scrolloffset specified. 
        /// Supports right-to-left adjustments.
        /// </summary> 
        /// <param name="graphics">The destination graphics.</param>
        /// <param name="image">The backgroundimage to draw.</param>
        /// <param name="backgroundImageLayout">>The backgroundImageLayout layout to use to draw the image.</param>
        /// <param name="bounds">The area in which the backgroundimage should be drawn.</param>
        /// <param name="clipRect">The clipping rectangle.</param>
        /// <param name="scrollOffset">The scroll offset of the window with the backgroundimage.</param>
        /// <param name="rightToLeft">Indicates whether the image should be adjust for right-to-left languages</param>
        public static void DrawImage(System.Drawing.Graphics g, System.Drawing.Image image, System.Windows.Forms.ImageLayout backgroundImageLayout, System.Drawing.Rectangle bounds, System.Drawing.Rectangle clipRect, System.Drawing.Point scrollOffset, System.Windows.Forms.RightToLeft rightToLeft)
        {
            // Only g is validated. Drawing stops silently when CloneImage returns null.
            if(g == null)
            {
                throw new ArgumentNullException("g");
            }

            // The object returned by CloneImage is what gets drawn, and it is disposed at the end
            // of this call. The image passed in is never disposed here.
            var clonedImageCopy = PeltaLin.Domain.Objects.ResourceManager.CloneImage(image);

            if(clonedImageCopy == null)
                return;

            using(clonedImageCopy)
            {
                // Tile fills the whole clip rectangle with a repeating brush, and bounds is not
                // used in this branch.
                if(backgroundImageLayout == System.Windows.Forms.ImageLayout.Tile)
                {
                    using(System.Drawing.TextureBrush textureBrush = new System.Drawing.TextureBrush(clonedImageCopy, System.Drawing.Drawing2D.WrapMode.Tile))
                    {
                        // Translating the brush transform moves the tile origin so the pattern
                        // scrolls with the content. For example, an offset of (0, -40) shifts the
                        // tiles up 40 pixels.
                        if(scrollOffset != System.Drawing.Point.Empty)
                        {
                            var matrix = textureBrush.Transform;
                            matrix.Translate(scrollOffset.X, scrollOffset.Y);
                            textureBrush.Transform = matrix;
                        }

                        g.FillRectangle(textureBrush, clipRect);
                    }
                }
                else
                {
                    var center = CalculateImageRectangle(bounds, clonedImageCopy, backgroundImageLayout);

                    // With right-to-left and no layout, the image is pushed to the right edge of
                    // the clip area. A clip 100 wide and an image 30 wide move X by 70.
                    if(rightToLeft == System.Windows.Forms.RightToLeft.Yes && backgroundImageLayout == ImageLayout.None)
                    {
                        center.X += clipRect.Width - center.Width;
                    }

                    // When the target rectangle extends outside the clip, only the visible part is
                    // drawn. How the source is cropped depends on the layout.
                    if(!clipRect.Contains(center))
                    {
                        if(backgroundImageLayout == ImageLayout.Stretch || backgroundImageLayout == ImageLayout.Zoom)
                        {
                            // For Stretch and Zoom, the destination is cut down to the clip and
                            // the whole image is scaled into that smaller area rather than
                            // cropped.
                            center.Intersect(clipRect);
                            g.DrawImage(clonedImageCopy, center);
                        }
                        else if(backgroundImageLayout == ImageLayout.None)
                        {
                            // For None, the rectangle is moved by the clip location, and the
                            // source is then cropped from its top-left corner to the visible size.
                            center.Offset(clipRect.Location);
                            Rectangle imageRect = center;
                            imageRect.Intersect(clipRect);
                            Rectangle adjustedRect = new Rectangle(new Point(0, 0), imageRect.Size);
                            g.DrawImage(clonedImageCopy, imageRect, adjustedRect.X, adjustedRect.Y, adjustedRect.Width, adjustedRect.Height, System.Drawing.GraphicsUnit.Pixel);
                        }
                        else
                        {
                            // For Center, the source crop starts at the offset of the visible part
                            // within the target. A target at X = -20 clipped at X = 0 reads the
                            // source from X = 20.
                            Rectangle imageRect = center;
                            imageRect.Intersect(clipRect);
                            Rectangle adjustedRect = new Rectangle(new Point(imageRect.X - center.X, imageRect.Y - center.Y), imageRect.Size);
                            g.DrawImage(clonedImageCopy, imageRect, adjustedRect.X, adjustedRect.Y, adjustedRect.Width, adjustedRect.Height, System.Drawing.GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        // The whole image fits inside the clip. The TileFlipXY wrap mode keeps
                        // GDI+ from blending in transparent pixels along the image edges when it
                        // scales.
                        System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
                        imageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);

                        g.DrawImage(clonedImageCopy, center, 0, 0, clonedImageCopy.Width, clonedImageCopy.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);

                        imageAttributes.Dispose();
                    }
                }

                clonedImageCopy.Dispose();
                clonedImageCopy = null;
            }
        }

        /// <summary>
        /// Calcuates the position of the Image on a canvas according to the Image settings
        /// </summary>
        /// <param name="bounds">the canvas bounds</param>
        /// <param name="backgroundImage">the Image</param>
        /// <param name="imageLayout">The layout to use to calcutate the position of the image according to the canvas bounds.</param>
        /// <returns>The rectangle where the image should paint itself.</returns>
        public static System.Drawing.Rectangle CalculateImageRectangle(System.Drawing.Rectangle bounds, System.Drawing.Image backgroundImage, System.Windows.Forms.ImageLayout imageLayout)
        {
            // The result starts as bounds, so a null image or an unlisted layout such as Tile
            // returns bounds unchanged.
            System.Drawing.Rectangle result = bounds;
            if(backgroundImage != null)
            {
                switch(imageLayout)
                {
                    case System.Windows.Forms.ImageLayout.None:
                        // With None, the image keeps its own size, anchored at the top-left corner
                        // of bounds.
                        result.Size = backgroundImage.Size;
                        break;
                    case System.Windows.Forms.ImageLayout.Center:
                        result.Size = backgroundImage.Size;
                        var size = bounds.Size;
                        // Centering applies only along an axis where bounds is larger, so a larger
                        // image stays at the left or top edge. A bounds width of 200 and an image
                        // width of 50 give X += 75.
                        if(size.Width > result.Width)
                        {
                            result.X += (size.Width - result.Width) / 2;
                        }
                        if(size.Height > result.Height)
                        {
                            result.Y += (size.Height - result.Height) / 2;
                        }
                        break;
                    case System.Windows.Forms.ImageLayout.Stretch:
                        result.Size = bounds.Size;
                        break;
                    case System.Windows.Forms.ImageLayout.Zoom:
                        var sz = backgroundImage.Size;
                        // Zoom scales by the smaller ratio so the whole image fits and keeps its
                        // aspect ratio. Bounds of 200x100 and an image of 100x100 give ratios 2
                        // and 1, so the result is 100x100 with X += 50.
                        float ratioX = (float)bounds.Width / (float)sz.Width;
                        float ratioY = (float)bounds.Height / (float)sz.Height;
                        if(ratioX < ratioY)
                        {
                            result.Width = bounds.Width;
                            // Adding 0.5 before the cast rounds to the nearest pixel instead of
                            // truncating.
                            result.Height = (int)(sz.Height * ratioX + 0.5);
                            // Centering is applied only when bounds starts at a non-negative
                            // coordinate.
                            if(bounds.Y >= 0)
                            {
                                result.Y += (bounds.Height - result.Height) / 2;
                            }
                        }
                        else
                        {
                            result.Height = bounds.Height;
                            result.Width = (int)(sz.Width * ratioY + 0.5);
                            if(bounds.X >= 0)
                            {
                                result.X += (bounds.Width - result.Width) / 2;
                            }
                        }
                        break;
                }
            }

            return result;
        }
    }
}
