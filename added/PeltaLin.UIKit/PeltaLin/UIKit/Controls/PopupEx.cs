using System.Windows.Controls.Primitives;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The UIKit popup; KeyboardPopup and DockRightPopupEx build on it.
    /// </summary>
    public class PopupEx : Popup
    {
    }
}
