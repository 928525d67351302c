namespace PeltaLin.UIKit.Controls
{
    public static partial class MessageBox
    {
        /// <summary>
        /// The plain OK box over the window of a handle (as Show(IntPtr, message, caption, button)).
        /// </summary>
        public static MessageBoxResult Show(System.IntPtr owner, string message, string caption)
        {
            return Show(owner, message, caption, MessageBoxButton.OK);
        }
    }
}
