/*
 * Declares an empty options type that adds nothing to ControlOptions.
 */
namespace PeltaLin.UIKit.Controls
{
    public class DateTimePickerTextBoxOptions : ControlOptions
    {
    }
}
