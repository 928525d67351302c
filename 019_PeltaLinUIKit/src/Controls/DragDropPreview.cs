using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Popup to show a visual representation of object during drag and drop operations
    /// </summary>
    public class DragDropPreview : Popup
    {
        Image _previewImage;

        /// <summary>
        /// Constructor for the DragDropPreview class
        /// </summary>
        public DragDropPreview()
            : base()
        {
            AllowsTransparency = true;
            AllowDrop = false;
            Focusable = false;
            // The popup must not catch the mouse, so that drag events reach the elements under the
            // pointer.
            IsHitTestVisible = false;
            Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            StaysOpen = true;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;

            _previewImage = new Image(){
                Opacity = 0.7,
                Stretch = Stretch.None
            };
            Child = _previewImage;
        }

        public Point Translation { get; set; }
        public Point AnchorPoint { get; set; }

        /// <summary>
        /// Sets the image to use as visual indicator
        /// </summary>
        public void SetPreviewImage(BitmapSource image)
        {
            _previewImage.Source = image;
            // Width and Height are in device-independent units, which matches Stretch.None.
            _previewImage.Width = image.Width;
            _previewImage.Height = image.Height;
        }

        /// <summary>
        /// Starts the preview operation with the specified image and position
        /// </summary>
        public void StartPreview(BitmapSource image, Point mousePosition)
        {
            SetPreviewImage(image);
            // The position is set before opening, so the popup never appears at a stale spot.
            UpdatePosition(mousePosition);
            IsOpen = true;
        }

        /// <summary>
        /// Ends the preview operation
        /// </summary>
        public void EndPreview()
        {
            IsOpen = false;
            PlacementTarget = null;
        }

        /// <summary>
        /// Updates the position of the DragDropPreview popup
        /// </summary>
        public void UpdatePosition(Point point)
        {
            var translated = Translation;

            var x = point.X + translated.X;
            var y = point.Y + translated.Y;

            if (Child != null)
            {
                var childSize = Child.RenderSize;
                var childWidth = childSize.Width;
                var childHeight = childSize.Height;
                // RenderSize is zero until the child has been laid out, so on the first call from
                // StartPreview the anchor shift is skipped. The popup then opens with its top-left
                // corner at the pointer plus Translation.
                if (childWidth > 0d && childHeight > 0d)
                {
                    var anchored = AnchorPoint;
                    // AnchorPoint is a fraction of the child size. For example, an anchor of (0.5,
                    // 0.5) on a 100x40 image shifts the popup by (-50, -20), which centres it on
                    // the pointer.
                    var offsetX = childWidth * -anchored.X;
                    var offsetY = childHeight * -anchored.Y;
                    x += offsetX;
                    y += offsetY;
                }
            }

            // SetCurrentValue changes the offset without replacing any binding or style value set
            // on these properties.
            SetCurrentValue(HorizontalOffsetProperty, x);
            SetCurrentValue(VerticalOffsetProperty, y);
        }
    }
}
