using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The till's floating tip window; a form that loses activation closes the one open
    /// (frmCashierDepositBaking). Held in no part, and no part opens a tip through it: only Close is
    /// called, so it closes the tip set as Current, if any.
    /// </summary>
    internal static class AppTip
    {
        internal static Form Current { get; set; }

        internal static void Close()
        {
            var tip = Current;
            Current = null;
            if (tip != null && !tip.IsDisposed)
            {
                tip.Close();
            }
        }
    }
}
