using System;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// A dim layer over the screen while a piece of work runs (the payments of a checkout): once shown it
    /// runs Action, which ends the dialog by setting DialogResult.
    /// </summary>
    public class frmMaskLayer : Form
    {
        public frmMaskLayer()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.Black;
            Opacity = 0.3;
            Bounds = Screen.PrimaryScreen != null ? Screen.PrimaryScreen.Bounds : new Rectangle(0, 0, 1024, 768);
        }

        /// <summary>The work run once the layer is shown.</summary>
        public event Action Action;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // posted, so the layer is painted before the work starts
            BeginInvoke(new Action(() => Action?.Invoke()));
        }
    }
}
