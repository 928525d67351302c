/*
 * Declares an options type that adds nothing to ControlOptions.
 */
namespace PeltaLin.UIKit.Controls
{
    public class ToastPresenterOptions:ControlOptions
    {
    }
}
