/*
 * Builds a header strip of icon, title and three caption buttons and passes clicks out as its own
 * events. The header, not the inner control, is the sender, and the host decides how to minimize,
 * restore, close or react to a title double-click. Icon and Title read and write straight through
 * to the picture box and label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PeltaLin.Client.Controls
{
    /// <summary>
    /// The title bar MainForm shows when it is borderless and full-screen: icon, title, and the
    /// minimize, restore and close buttons.
    /// </summary>
    public class FormHeader : UserControl
    {
        private readonly PictureBox picIcon = new PictureBox();
        private readonly Label lblTitle = new Label();
        private readonly Button btnMin = new Button();
        private readonly Button btnRestore = new Button();
        private readonly Button btnClose = new Button();

        public event EventHandler MinClick;
        public event EventHandler RestoreClick;
        public event EventHandler CloseClick;
        public event EventHandler TitleDoubleClick;

        public FormHeader()
        {
            // Layout is held until all children are added; ResumeLayout(false) does not force an
            // immediate layout pass.
            this.SuspendLayout();
            this.picIcon.Dock = DockStyle.Left;
            this.picIcon.Width = 30;
            this.picIcon.SizeMode = PictureBoxSizeMode.CenterImage;

            this.InitButton(this.btnClose, "×", (s, e) => this.CloseClick?.Invoke(this, e));
            this.InitButton(this.btnRestore, "❐", (s, e) => this.RestoreClick?.Invoke(this, e));
            this.InitButton(this.btnMin, "—", (s, e) => this.MinClick?.Invoke(this, e));

            this.lblTitle.Dock = DockStyle.Fill;
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.DoubleClick += (s, e) => this.TitleDoubleClick?.Invoke(this, e);

            // The order matters because WinForms docks controls from the last added to the first.
            // The icon takes the left edge, close takes the far right with restore and minimize
            // inside it, and the title, added first, fills what is left.
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnMin);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.picIcon);
            this.ResumeLayout(false);
        }

        public Image Icon
        {
            get { return this.picIcon.Image; }
            set { this.picIcon.Image = value; }
        }

        public string Title
        {
            get { return this.lblTitle.Text; }
            set { this.lblTitle.Text = value; }
        }

        private void InitButton(Button button, string text, EventHandler click)
        {
            button.Dock = DockStyle.Right;
            button.Width = 40;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.Text = text;
            // Kept out of the Tab order so the caption buttons do not take keyboard focus while
            // tabbing through the form.
            button.TabStop = false;
            button.Click += click;
        }
    }
}
