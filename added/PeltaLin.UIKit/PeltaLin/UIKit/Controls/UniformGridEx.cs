using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit UniformGrid; styled by the skin under its own type key.
    /// </summary>
    public class UniformGridEx : System.Windows.Controls.Primitives.UniformGrid
    {
    }
}
