using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public static partial class MessageBox
    {
        /// <summary>
        /// An OK message over a window with the plain "系统消息" caption (the product module's
        /// F5 search page shows its notices this way).
        /// </summary>
        public static MessageBoxResult OKShow(Window owner, string message)
        {
            return OKShow(owner, message, "系统消息");
        }
    }
}
