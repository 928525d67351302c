/*
 * Adds no members; everything it offers is inherited from ControlOptions.
 */
namespace PeltaLin.UIKit.Controls
{
    public class LoadingControlOptions : ControlOptions
    {
    }
}
