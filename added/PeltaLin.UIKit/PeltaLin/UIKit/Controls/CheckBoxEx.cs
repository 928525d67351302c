using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit check box; styled by the skin under its own type key.
    /// </summary>
    public class CheckBoxEx : CheckBox
    {
    }
}
