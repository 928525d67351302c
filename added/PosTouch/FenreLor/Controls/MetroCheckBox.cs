using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Check box of PosTouch's Windows Forms views.
    /// </summary>
    public class MetroCheckBox : CheckBox
    {
    }
}
