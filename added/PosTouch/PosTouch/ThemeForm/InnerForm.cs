using System.Windows.Forms;

namespace PosTouch.ThemeForm
{
    /// <summary>
    /// Base of PosTouch's inner dialogs (frmTakeDeposit, frmCashierPwdOrSms): a window without the system frame
    /// that draws its own title line and close button, shown as a dialog over the till's window.
    /// </summary>
    public class InnerForm : Form
    {
        public InnerForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }
    }
}
