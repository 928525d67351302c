using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The plain OK box without a button argument, and the Yes/No box (an OKCancel box whose
    /// buttons read 是 and 否).
    /// </summary>
    public static partial class MessageBox
    {
        public static MessageBoxResult Show(Window owner, string message, string caption)
        {
            return OKShow(owner, message, caption);
        }

        public static MessageBoxResult Show(IWindowOwnerService owner, string message, string caption)
        {
            return OKShow(owner, message, caption, null);
        }

        /// <summary>
        /// Yes when the first button is chosen; No for the second, Esc or the window's close.
        /// </summary>
        public static MessageBoxResult YesNoShow(IWindowOwnerService owner, string message, string caption)
        {
            var result = OKCancelShow(owner, message, caption, "是", "否");
            return result == MessageBoxResult.OK ? MessageBoxResult.Yes : MessageBoxResult.No;
        }
    }
}
