using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.ThemeForm
{
    /// <summary>
    /// Base of the small dialogs PosTouch opens over its screens (member verification frmCashierPwdOrSms,
    /// deposit take-out frmTakeDeposit): a borderless window in the middle of its owner that closes on
    /// Escape with Cancel. Held in no part: written from these forms, which lay out their own title bar,
    /// body and buttons.
    /// </summary>
    public class InnerForm : BaseForm
    {
        public InnerForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            KeyPreview = true;
            BackColor = Color.White;
        }

        /// <summary>Escape closes the dialog with Cancel unless the form handles the key itself.</summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
