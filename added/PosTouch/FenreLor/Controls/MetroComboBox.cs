using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Drop-down list of PosTouch's Windows Forms views (units, discard reasons).
    /// </summary>
    public class MetroComboBox : ComboBox
    {
    }
}
