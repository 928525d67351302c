using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit WrapPanel; styled by the skin under its own type key.
    /// </summary>
    public class WrapPanelEx : WrapPanel
    {
    }
}
