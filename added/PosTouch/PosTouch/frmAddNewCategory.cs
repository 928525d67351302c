using System.Drawing;
using System.Windows.Forms;
using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// "New category" of the selectors' add node: categories are made in the back office, so the
    /// dialog offers to go there (Retry) or to go back (Cancel). categoryType is the big category
    /// the selector shows.
    /// </summary>
    public class frmAddNewCategory : Form
    {
        public frmAddNewCategory()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 140);
            Text = "新增分类".Localize();
            var lblHint = new Label { Dock = DockStyle.Top, Height = 70, TextAlign = ContentAlignment.MiddleCenter, Text = "请登录云端后台新增商品分类".Localize() };
            var btnGo = new Button { Text = "去后台新增".Localize(), DialogResult = DialogResult.Retry, Location = new Point(180, 90), Size = new Size(100, 34) };
            var btnCancel = new Button { Text = "取消".Localize(), DialogResult = DialogResult.Cancel, Location = new Point(290, 90), Size = new Size(90, 34) };
            Controls.Add(btnGo);
            Controls.Add(btnCancel);
            Controls.Add(lblHint);
            AcceptButton = btnGo;
            CancelButton = btnCancel;
        }

        public int? categoryType { get; set; }
    }
}
