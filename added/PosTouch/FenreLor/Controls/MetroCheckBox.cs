using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Check box of PosTouch's Windows Forms views.
    /// </summary>
    public class MetroCheckBox : CheckBox
    {
        /// <summary>The style name, as the other Metro controls.</summary>
        public string Style { get; set; }

        public bool UseSelectable { get; set; }

        /// <summary>The side of the check mark box in pixels (the pre-package style popup sets it).</summary>
        public int BoxSize { get; set; }

        /// <summary>The check state under the name the designers set.</summary>
        public bool IsChecked
        {
            get { return Checked; }
            set { Checked = value; }
        }
    }
}
