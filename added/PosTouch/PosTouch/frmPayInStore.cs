using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The window of an in-store scan-code payment (the cashier scans the customer's pay code); the
    /// deposit form keeps the one it has open (frmCashierDepositBaking.frmPIS). Held in no part; no
    /// part opens it or names a member of it, so it is a plain form.
    /// </summary>
    public class frmPayInStore : Form
    {
    }
}
