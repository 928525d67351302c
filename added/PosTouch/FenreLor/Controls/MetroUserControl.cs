using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// User control of PosTouch's Windows Forms views; Style names the skin style its view gives it.
    /// </summary>
    public class MetroUserControl : UserControl
    {
        public string Style { get; set; }

        public bool UseSelectable { get; set; }
    }
}
