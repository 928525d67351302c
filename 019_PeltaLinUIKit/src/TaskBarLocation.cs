/*
 * Enumerates the four screen edges where a taskbar can sit.
 */
namespace PeltaLin.UIKit
{
    public enum TaskBarLocation
    {
        Top,
        Bottom,
        Left,
        Right,
    }
}
