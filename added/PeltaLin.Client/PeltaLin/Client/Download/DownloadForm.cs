using System;
using System.Drawing;
using System.Windows.Forms;
using Xilium.CefGlue;

namespace PeltaLin.Client.Download
{
    /// <summary>
    /// Shown by Program.Start when the browser components fail CefWebApp.VerifyCEF. It names the
    /// folder they are expected in; "重新检测" checks again and closes with OK once they pass, and
    /// Cancel (or closing the window) ends the program. The download address of the component
    /// package is held in no part, so the components are put in place outside the program.
    /// </summary>
    public class DownloadForm : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly Button btnRetry = new Button();
        private readonly Button btnCancel = new Button();

        public DownloadForm()
        {
            this.SuspendLayout();
            this.Text = "浏览器组件";
            this.ClientSize = new Size(480, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Size = new Size(456, 80);
            this.lblMessage.Text = string.Format("浏览器组件不完整，请将组件放到以下目录后重新检测：\r\n{0}", CefWebApp.GetCefPath());

            this.btnRetry.Location = new Point(282, 108);
            this.btnRetry.Size = new Size(90, 30);
            this.btnRetry.Text = "重新检测";
            this.btnRetry.Click += this.btnRetry_Click;

            this.btnCancel.Location = new Point(378, 108);
            this.btnCancel.Size = new Size(90, 30);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.btnRetry;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.btnCancel);
            this.ResumeLayout(false);
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            if (CefWebApp.VerifyCEF(true))
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "浏览器组件仍不完整！");
            }
        }
    }
}
