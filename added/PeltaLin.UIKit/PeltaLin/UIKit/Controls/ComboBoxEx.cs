using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit ComboBox; styled by the skin under its own type key.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
    }
}
