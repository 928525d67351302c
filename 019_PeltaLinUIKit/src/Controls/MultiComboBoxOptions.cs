/*
 * Declares an empty subclass of ComboBoxOptions that adds no members.
 */
namespace PeltaLin.UIKit.Controls
{
    public class MultiComboBoxOptions : ComboBoxOptions
    {
    }
}
