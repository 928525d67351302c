using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Drop-down list of PosTouch's Windows Forms views (units, discard reasons).
    /// </summary>
    public class MetroComboBox : ComboBox
    {
        /// <summary>The text size (the restaurant version's discard rows set Tall).</summary>
        public MetroComboBoxSize FontSize { get; set; }

        /// <summary>The style names of the box and of its drop-down items, as the other Metro controls.</summary>
        public string Style { get; set; }

        public string ItemStyle { get; set; }

        public bool UseSelectable { get; set; }
    }
}
