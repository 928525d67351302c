using System.Drawing;
using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Text box of PosTouch's Windows Forms views: selects all its text on entry (AutoSelectAllText), can
    /// refuse pasting (DisablePaste) and keys other than digits and one decimal point (IsNumberValidation).
    /// WaterText/PromptText is the hint its view shows while it is empty.
    /// </summary>
    public class MetroTextBox : TextBox
    {
        private const int WM_PASTE = 0x0302;

        public bool AutoSelectAllText { get; set; }

        public Padding Border { get; set; }

        public bool DisablePaste { get; set; }

        public long Flag { get; set; }

        public Rectangle IconRectangle { get; set; }

        /// <summary>
        /// The picture the box shows in IconRectangle (a search glass ...).
        /// </summary>
        public Image Icon { get; set; }

        public bool IsNumberValidation { get; set; }

        public string PromptText { get; set; }

        public string WaterText { get; set; }

        public string Style { get; set; }

        public bool UseSelectable { get; set; }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            if (AutoSelectAllText)
            {
                BeginInvoke(new MethodInvoker(SelectAll));
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (IsNumberValidation && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)
                && !(e.KeyChar == '.' && !Text.Contains(".")))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (DisablePaste && m.Msg == WM_PASTE)
            {
                return;
            }
            base.WndProc(ref m);
        }
    }
}
