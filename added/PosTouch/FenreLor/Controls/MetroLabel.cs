using System.Drawing;
using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Label of PosTouch's Windows Forms views: draws its Icon in IconRectangle and a border of Border
    /// widths; WrapToLine lets the text wrap instead of staying on one line.
    /// </summary>
    public class MetroLabel : Label
    {
        public Padding Border { get; set; }

        public Color BorderColor { get; set; } = Color.Gainsboro;

        public Image Icon { get; set; }

        public Rectangle IconRectangle { get; set; }

        public string Style { get; set; }

        public bool UseSelectable { get; set; }

        public bool WrapToLine { get; set; }

        /// <summary>
        /// The line style of the label's outline (the pre-package label fields draw dotted ones); no outline
        /// when None.
        /// </summary>
        public new ButtonBorderStyle BorderStyle { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (WrapToLine)
            {
                e.Graphics.Clear(BackColor);
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
            }
            else
            {
                base.OnPaint(e);
            }
            if (Icon != null)
            {
                e.Graphics.DrawImage(Icon, IconRectangle.IsEmpty ? new Rectangle(Point.Empty, Icon.Size) : IconRectangle);
            }
            MetroBorder.Draw(e.Graphics, ClientRectangle, Border, BorderColor);
            if (BorderStyle != ButtonBorderStyle.None)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, ForeColor, BorderStyle);
            }
        }
    }
}
