/*
 * Dialog that reads the web host's stored HTTP port and auto-start flag when it is built, lets the
 * user edit them, and writes both back through SystemService only when OK is pressed. Cancel,
 * Escape or closing the window leave the stored setting unchanged.
 */
using System;
using System.Windows.Forms;
using PeltaLin.Business.Service;
using PeltaLin.Model;

namespace PeltaLin.Business.Local
{
    /// <summary>
    /// Dialog that edits the stored HTTP port and auto-start option of the web host.
    /// </summary>
    public class HttpSettingForm : Form
    {
        private NumericUpDown numPort;
        private CheckBox chkAutoStart;

        public HttpSettingForm()
        {
            this.Text = "Http设置";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new System.Drawing.Size(300, 130);

            Label lblPort = new Label() { Text = "服务器端口：", Left = 20, Top = 22, AutoSize = true };
            // The port is limited to 1–65535.
            numPort = new NumericUpDown() { Left = 120, Top = 20, Width = 150, Minimum = 1, Maximum = 65535 };
            chkAutoStart = new CheckBox() { Text = "自动启动", Left = 120, Top = 52, AutoSize = true };
            Button btnOk = new Button() { Text = "确定(&O)", Left = 60, Top = 88, Width = 80 };
            // Its DialogResult closes the form without the save handler running.
            Button btnCancel = new Button() { Text = "取消(&C)", Left = 160, Top = 88, Width = 80, DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            this.Controls.AddRange(new Control[] { lblPort, numPort, chkAutoStart, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;

            HttpSettingModel model = SystemService.ReadHttpSetting();
            // NumericUpDown throws when given a value outside Minimum and Maximum, so a stored
            // port outside 1–65535 fails here.
            numPort.Value = model.Port;
            chkAutoStart.Checked = model.AutoStart;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Both values are written together from the controls' current state.
            new SystemService(null).SetHttpSetting(new HttpSettingModel()
            {
                Port = (int)numPort.Value,
                AutoStart = chkAutoStart.Checked,
            });
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
