/*
 * Derives from ControlOptions and adds no attached properties of its own.
 */
namespace PeltaLin.UIKit.Controls
{
    public class ThumbOptions : ControlOptions
    {
    }
}
