/*
 * Adds no members; it inherits the option-button sizing properties of MessageViewOptions.
 */
namespace PeltaLin.UIKit.Controls
{
    public class MultiOptionsMessageBoxOptions : MessageViewOptions
    {
    }
}
