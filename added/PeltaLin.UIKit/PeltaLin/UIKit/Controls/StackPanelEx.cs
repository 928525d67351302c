using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit StackPanel; styled by the skin under its own type key.
    /// </summary>
    public partial class StackPanelEx : StackPanel
    {
    }
}
