/*
 * Declares an empty options type adding nothing to ControlOptions.
 */
namespace PeltaLin.UIKit.Controls
{
    public class MessageBoxOptions : ControlOptions
    {
    }
}
