/*
 * Builds a small remark dialog in code: a title strip with a close button, the product name, a
 * quantity box and a multi-line remark box. OnLoad fills these from the properties the caller set.
 * OK goes through Confirm, which checks the quantity only when it is editable, writes KeyboardNum
 * and OutRemark, then closes. Cancel, Escape and the close button leave both untouched.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// The remark box of a product line (frmTakeDeposit's exchange): Title above, the product of ProductUId named, its
    /// quantity KeyboardNum shown and, when IsCanEidtNum, typed anew (a number above zero). OK keeps the typed remark
    /// in OutRemark (never null) and the quantity in KeyboardNum; Cancel or the close button leaves both.
    /// </summary>
    public class frmEditorRemark : ThemeForm.InnerForm
    {
        private readonly Label lblTitle;
        private readonly Label lblProduct;
        private readonly Label lblNum;
        private readonly TextBox txtNum;
        private readonly TextBox txtRemark;
        private readonly Button btnOk;
        private readonly Button btnCancel;
        private readonly Button btnClose;

        public frmEditorRemark()
        {
            // OutRemark starts empty, so a cancelled dialog still answers a non-null string.
            OutRemark = string.Empty;
            BackColor = Color.FromArgb(0, 153, 203);
            ClientSize = new Size(480, 320);
            Font = new Font("宋体".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);

            lblTitle = new Label { Location = new Point(10, 12), AutoSize = true, ForeColor = Color.White };
            // The close button sits at the top right of the 480-wide form and acts like Cancel.
            btnClose = new Button { Text = "×", Location = new Point(440, 0), Size = new Size(40, 40), FlatStyle = FlatStyle.Flat, ForeColor = Color.White };
            btnClose.Click += (sender, e) => CloseWith(DialogResult.Cancel);

            // The white body starts below the 40-pixel title strip and leaves a one-pixel strip of
            // the blue background on the left, right and bottom.
            var body = new Panel { Location = new Point(1, 41), Size = new Size(478, 278), BackColor = Color.White };
            lblProduct = new Label { Location = new Point(20, 15), Size = new Size(440, 24) };
            lblNum = new Label { Location = new Point(20, 50), Size = new Size(90, 24), Text = "数量".Localize() };
            txtNum = new TextBox { Location = new Point(110, 48), Size = new Size(120, 24) };
            txtNum.KeyPress += TxtNum_KeyPress;
            // The box itself limits the remark to 200 characters.
            txtRemark = new TextBox { Location = new Point(20, 85), Size = new Size(440, 110), Multiline = true, MaxLength = 200 };
            btnOk = new Button { Text = "确定".Localize(), Location = new Point(250, 215), Size = new Size(100, 45) };
            btnOk.Click += (sender, e) => Confirm();
            btnCancel = new Button { Text = "取消".Localize(), Location = new Point(360, 215), Size = new Size(100, 45) };
            btnCancel.Click += (sender, e) => CloseWith(DialogResult.Cancel);
            body.Controls.AddRange(new Control[] { lblProduct, lblNum, txtNum, txtRemark, btnOk, btnCancel });

            Controls.Add(lblTitle);
            Controls.Add(btnClose);
            Controls.Add(body);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public bool IsCanEidtNum { get; set; }

        public decimal KeyboardNum { get; set; }

        public long ProductUId { get; set; }

        public string OutRemark { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The product is looked up only for a UId above zero; otherwise, or when none is
            // found, the name line stays blank.
            var product = ProductUId > 0 ? ProductManager.GetProductByUId(ProductUId) : null;
            lblProduct.Text = product == null ? string.Empty : product.name;
            // Formatted with the invariant culture, which Confirm also parses with, so a point is
            // always the separator: 2.5 shows as "2.5" and 3 as "3".
            txtNum.Text = KeyboardNum.ToString("0.###", CultureInfo.InvariantCulture);
            // When the quantity is not editable the box is read-only and Confirm leaves
            // KeyboardNum unchanged.
            txtNum.ReadOnly = !IsCanEidtNum;
            txtRemark.Focus();
        }

        private void TxtNum_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits, one point and backspace reach the box; the check sees the text before
            // the key, so a second point is refused.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
            else if (e.KeyChar == '.' && txtNum.Text.Contains("."))
            {
                e.Handled = true;
            }
        }

        private void Confirm()
        {
            if (IsCanEidtNum)
            {
                decimal num;
                // A blank, unparsable, zero or negative quantity keeps the dialog open with the
                // focus on the box. NumberStyles.Number also accepts a leading sign, but a
                // negative value fails the above-zero test.
                if (!decimal.TryParse(txtNum.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out num) || num <= 0)
                {
                    AppMessageBox.Show("请输入正确的数量！".Localize(), FormStartPosition.CenterScreen, null);
                    txtNum.Focus();
                    return;
                }
                KeyboardNum = num;
            }
            OutRemark = txtRemark.Text ?? string.Empty;
            CloseWith(DialogResult.OK);
        }

        private void CloseWith(DialogResult result)
        {
            DialogResult = result;
            Close();
        }
    }
}
