/*
 * Adds no members; whatever it offers comes from TextBoxBaseOptions.
 */
namespace PeltaLin.UIKit.Controls
{
    public class PasswordBoxExOptions : TextBoxBaseOptions
    {
    }
}
