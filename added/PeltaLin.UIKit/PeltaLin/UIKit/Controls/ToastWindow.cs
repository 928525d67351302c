using System;
using System.Windows;
using System.Windows.Media;
using PeltaLin.UIKit.Common;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Transparent topmost window that shows one toast over a native window (or the primary
    /// screen's work area) and closes itself when the toast ends.
    /// </summary>
    public class ToastWindow : Window
    {
        private readonly Toast _toast = new Toast();
        private readonly NoActivateWindowHelper _noActivateWindowHelper = new NoActivateWindowHelper();

        private ToastWindow()
        {
            AllowsTransparency = true;
            WindowStyle = WindowStyle.None;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            Focusable = false;
            IsHitTestVisible = false;
            Content = _toast.Presenter;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            _noActivateWindowHelper.OnWindowInitialized(this);
        }

        public static void Show(IntPtr? ownerHandle, string message, TimeSpan? duration = null, string toastStyleName = null)
        {
            var window = new ToastWindow();
            Rect area = SystemParameters.WorkArea;
            NativeMethods.RECT rect;
            if (ownerHandle.HasValue && ownerHandle.Value != IntPtr.Zero && NativeMethods.GetWindowRect(ownerHandle.Value, out rect))
            {
                area = new Rect(rect.Left, rect.Top, Math.Max(0, rect.Right - rect.Left), Math.Max(0, rect.Bottom - rect.Top));
            }
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = area.Left;
            window.Top = area.Top;
            window.Width = area.Width;
            window.Height = area.Height;
            window._noActivateWindowHelper.ShowOnTop(window);
            window._toast.Show(message, duration, toastStyleName, window.Close);
        }

        /// <summary>
        /// Shows the toast over a WPF window (the product module's AI study window passes itself).
        /// Generic, so a null owner still picks the handle overload.
        /// </summary>
        public static void Show<TOwner>(TOwner owner, string message, TimeSpan? duration = null, string toastStyleName = null) where TOwner : Window
        {
            IntPtr? handle = owner == null ? (IntPtr?)null : new System.Windows.Interop.WindowInteropHelper(owner).Handle;
            Show(handle, message, duration, toastStyleName);
        }
    }
}
