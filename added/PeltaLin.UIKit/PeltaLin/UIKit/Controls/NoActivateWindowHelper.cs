/*
 * Makes a WPF window a non-activating tool window and brings it topmost without giving it focus.
 * OnWindowInitialized changes the native extended style, and ShowOnTop shows the window and moves
 * it in the z-order.
 */
using System.Windows;
using System.Windows.Interop;
using PeltaLin.UIKit.Common;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Keeps a WPF window from taking activation and shows it topmost without activating it.
    /// </summary>
    public class NoActivateWindowHelper
    {
        public void OnWindowInitialized(Window window)
        {
            // WindowInteropHelper returns a zero handle before the native window exists, so this
            // needs to run after the window's source has been created.
            var handle = new WindowInteropHelper(window).Handle;
            var exStyle = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_EXSTYLE);
            // OR-ing keeps the existing extended styles. WS_EX_NOACTIVATE stops clicks from
            // activating the window, and WS_EX_TOOLWINDOW keeps it off the taskbar.
            NativeMethods.SetWindowLong(handle, NativeMethods.GWL_EXSTYLE, exStyle | NativeMethods.WS_EX_NOACTIVATE | NativeMethods.WS_EX_TOOLWINDOW);
        }

        public void ShowOnTop(Window window)
        {
            if (!window.IsVisible)
            {
                // ShowActivated is cleared before the first Show, so showing the window does not
                // take focus.
                window.ShowActivated = false;
                window.Show();
            }
            var handle = new WindowInteropHelper(window).Handle;
            // Because of SWP_NOMOVE and SWP_NOSIZE, the zero position and size are ignored; only
            // the z-order changes and the window is shown.
            NativeMethods.SetWindowPos(handle, NativeMethods.HWND_TOPMOST, 0, 0, 0, 0,
                NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOACTIVATE | NativeMethods.SWP_SHOWWINDOW);
        }
    }
}
