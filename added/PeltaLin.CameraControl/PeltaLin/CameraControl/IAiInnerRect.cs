using System.Windows;

namespace PeltaLin.CameraControl
{
    /// <summary>
    /// An area found by AI recognition inside the camera image.
    /// </summary>
    public interface IAiInnerRect
    {
        Rect InnerRect { get; set; }
    }
}
