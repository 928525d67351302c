using System;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// A one-line entry dialog (a member password, a code): Title over a text box showing TextMask while
    /// empty; OK closes it when the text is not empty (NotAllowEmpty) and matches ValidatePwd when that is
    /// set. GetText is the text entered.
    /// </summary>
    public class frmEditDomain : Form
    {
        private readonly Label lblTitle = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
        private readonly PosBar.WatermakTextBox txtDomain = new PosBar.WatermakTextBox { Location = new Point(20, 56), Width = 360 };
        private readonly Button btnOK = new Button { Text = "确定", Location = new Point(200, 100), Size = new Size(90, 34) };
        private readonly Button btnCancel = new Button { Text = "取消", Location = new Point(290, 100), Size = new Size(90, 34) };

        public frmEditDomain()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 150);
            Controls.Add(txtDomain);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(lblTitle);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += btnOK_Click;
            btnCancel.Click += (sender, e) => DialogResult = DialogResult.Cancel;
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; Text = value; }
        }

        /// <summary>Hint shown in the empty text box.</summary>
        public string TextMask
        {
            get { return txtDomain.WaterText; }
            set { txtDomain.WaterText = value; }
        }

        public int MaxLength
        {
            get { return txtDomain.MaxLength; }
            set { txtDomain.MaxLength = value; }
        }

        /// <summary>The text is hidden while typed (a password).</summary>
        public bool IsSelectedHide
        {
            get { return txtDomain.UseSystemPasswordChar; }
            set { txtDomain.UseSystemPasswordChar = value; }
        }

        public bool IsPassword
        {
            get { return IsSelectedHide; }
            set { IsSelectedHide = value; }
        }

        public bool NotAllowEmpty { get; set; }

        /// <summary>The dialog may be closed without an entry.</summary>
        public bool IsAllowClose
        {
            get { return btnCancel.Visible; }
            set { btnCancel.Visible = value; }
        }

        /// <summary>When set, the entry must equal it.</summary>
        public string ValidatePwd { get; set; }

        public string GetText
        {
            get { return txtDomain.Text; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (NotAllowEmpty && string.IsNullOrEmpty(txtDomain.Text))
            {
                txtDomain.Focus();
                return;
            }
            if (ValidatePwd != null && txtDomain.Text != ValidatePwd)
            {
                AppMessageBox.Show("密码错误！".Localize());
                txtDomain.SelectAll();
                txtDomain.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
