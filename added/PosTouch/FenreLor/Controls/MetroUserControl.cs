using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// User control of PosTouch's Windows Forms views; Style names the skin style its view gives it, HeaderHeight and
    /// HeaderStyle the height and skin style of its header band (0: no header).
    /// </summary>
    public class MetroUserControl : UserControl
    {
        public string Style { get; set; }

        public bool UseSelectable { get; set; }

        public int HeaderHeight { get; set; }

        public string HeaderStyle { get; set; }

        /// <summary>The border widths (the restaurant version's discard rows set them).</summary>
        public Padding Border { get; set; }
    }
}
