using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit Border; styled by the skin under its own type key.
    /// </summary>
    public class BorderEx : Border
    {
    }
}
