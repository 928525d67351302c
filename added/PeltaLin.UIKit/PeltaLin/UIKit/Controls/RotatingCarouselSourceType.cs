namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Kind of a slideshow entry: still images are decoded ahead, animated images and videos are
    /// handed to their player by URI.
    /// </summary>
    public enum RotatingCarouselSourceType
    {
        Image,
        Gif,
        Video
    }
}
