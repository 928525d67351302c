using System;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// The reason and remark asked for before dishes are returned or an order is voided (the linked tables' detail):
    /// the reasons set up for the operation (userOperationReasonType) to pick from and a free remark; OK gives
    /// ReasonText and ResultText.
    /// </summary>
    public class frmRemarkForTakeOrder : Form
    {
        private readonly ComboBox cbReason = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox txtRemark = new TextBox { Dock = DockStyle.Fill, Multiline = true };
        private readonly Button btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        private readonly Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };

        /// <summary>The operation whose reasons are offered.</summary>
        public UserOperationReasonType userOperationReasonType;

        public frmRemarkForTakeOrder()
        {
            Text = "原因";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(420, 240);
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnCancel);
            Controls.Add(txtRemark);
            Controls.Add(cbReason);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Load += OnLoadReasons;
            btnOk.Click += (sender, e) =>
            {
                ReasonText = cbReason.SelectedItem as string;
                ResultText = txtRemark.Text.Trim();
            };
        }

        /// <summary>The reason picked (null when none).</summary>
        public string ReasonText { get; private set; }

        /// <summary>The remark typed.</summary>
        public string ResultText { get; private set; }

        private void OnLoadReasons(object sender, EventArgs e)
        {
            var reasons = ObjectsContainer.GetObject<IUserOperationReasonRepository>().GetUserOperationReasonsByType(userOperationReasonType);
            cbReason.Items.Clear();
            foreach (var reason in (reasons ?? Enumerable.Empty<UserOperationReason>()).Where(T => T.Enable == 1 && !string.IsNullOrEmpty(T.Detail)))
            {
                cbReason.Items.Add(reason.Detail);
            }
        }
    }
}
