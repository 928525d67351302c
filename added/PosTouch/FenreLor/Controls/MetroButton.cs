using System.Drawing;
using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Flat button of PosTouch's Windows Forms screens (frmMain's open/close right-panel buttons): draws
    /// FullImage over the whole button, else Icon in IconRectangle; the text is drawn only when it has neither.
    /// </summary>
    public class MetroButton : Button
    {
        public Padding Border { get; set; }

        public bool EnableSelectable { get; set; }

        public Image FullImage { get; set; }

        public Image Icon { get; set; }

        public ContentAlignment? IconAlign { get; set; }

        public Rectangle IconRectangle { get; set; }

        public int Radius { get; set; }

        public bool UseSelectable { get; set; }

        public string Style { get; set; }

        /// <summary>
        /// Run on click when it can execute.
        /// </summary>
        public System.Windows.Input.ICommand Command { get; set; }

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (FullImage == null && Icon == null)
            {
                base.OnPaint(e);
                return;
            }
            e.Graphics.Clear(BackColor);
            if (FullImage != null)
            {
                e.Graphics.DrawImage(FullImage, ClientRectangle);
            }
            else
            {
                e.Graphics.DrawImage(Icon, IconRectangle.IsEmpty ? ClientRectangle : IconRectangle);
            }
            MetroBorder.Draw(e.Graphics, ClientRectangle, Border, ForeColor);
        }
    }
}
