using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PeltaLin.CameraControl
{
    /// <summary>
    /// Camera view that cuts the AI scan area (InnerLocation, InnerSize, in camera pixels) out of
    /// the current frame and scales it to AiScanSize.
    /// </summary>
    public class AIProductCameraControl : CameraControl
    {
        public System.Windows.Point InnerLocation { get; set; }

        public System.Windows.Size InnerSize { get; set; } = System.Windows.Size.Empty;

        public System.Windows.Size AiScanSize { get; set; } = System.Windows.Size.Empty;

        /// <summary>
        /// The scan area of the current frame, clipped to the frame; null when there is no frame or
        /// the area lies outside it. Without a finite positive AiScanSize the area keeps its size.
        /// </summary>
        public Bitmap GetAiScanBitmap()
        {
            using (var frame = TakeSnapshotWithBitmap())
            {
                if (frame == null || InnerSize.IsEmpty) return null;
                var area = Rectangle.Intersect(new Rectangle(0, 0, frame.Width, frame.Height),
                    new Rectangle((int)InnerLocation.X, (int)InnerLocation.Y, (int)InnerSize.Width, (int)InnerSize.Height));
                if (area.Width <= 0 || area.Height <= 0) return null;
                int width = area.Width;
                int height = area.Height;
                if (IsUsableLength(AiScanSize.Width) && IsUsableLength(AiScanSize.Height))
                {
                    width = (int)AiScanSize.Width;
                    height = (int)AiScanSize.Height;
                }
                var result = new Bitmap(width, height);
                using (var g = Graphics.FromImage(result))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(frame, new Rectangle(0, 0, width, height), area, GraphicsUnit.Pixel);
                }
                return result;
            }
        }

        private static bool IsUsableLength(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && value >= 1;
        }
    }
}
