/*
 * Extension methods that bring a WPF Window or a WinForms Form to the foreground and restore it
 * from minimized. Both GlobalActivate overloads run the same steps in order. They attach the
 * foreground window's thread input to the window's thread, raise the window with SetWindowPos,
 * then detach. Finally they restore the window if minimized and call the framework's Activate.
 */
using System.Runtime.InteropServices;

namespace System.Windows
{
    public static class SystemWindows
    {
        const uint SWP_NOSIZE = 0x0001;
        const uint SWP_NOMOVE = 0x0002;
        const uint SWP_SHOWWINDOW = 0x0040;

        const uint SW_RESTORE = 9;

        [DllImport("user32.dll")]
        static extern int ShowWindow(IntPtr hWnd, uint Msg);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetWindowPos(
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int X, int Y, int cx, int cy, uint uFlags
            );

        /// <summary>
        /// WindowInteropHelper supplies the native handle that the user32 calls need.
        /// </summary>
        public static void GlobalActivate(this Windows.Window w)
        {
            var interopHelper = new Interop.WindowInteropHelper(w);
            uint thisWindowThreadId = GetWindowThreadProcessId(interopHelper.Handle, IntPtr.Zero);
            var foreWindow = GetForegroundWindow();
            uint currentForeWindowThreadId = GetWindowThreadProcessId(foreWindow, IntPtr.Zero);

            // The input is attached only for the SetWindowPos call and detached right after it.
            AttachThreadInput(currentForeWindowThreadId, thisWindowThreadId, true);
            // An insert-after of 0 puts the window at the top of the Z order. The flags keep its
            // size and position and show it.
            SetWindowPos(interopHelper.Handle, new IntPtr(0), 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW);
            AttachThreadInput(currentForeWindowThreadId, thisWindowThreadId, false);

            // The minimized check is done here because Restore on the helper restores without
            // checking.
            if (w.WindowState == WindowState.Minimized)
                Restore(interopHelper);
            w.Activate();
        }

        public static void GlobalActivate(this System.Windows.Forms.Form f)
        {
            uint thisWindowThreadId = GetWindowThreadProcessId(f.Handle, IntPtr.Zero);
            var foreWindow = GetForegroundWindow();
            uint currentForeWindowThreadId = GetWindowThreadProcessId(foreWindow, IntPtr.Zero);

            AttachThreadInput(currentForeWindowThreadId, thisWindowThreadId, true);
            SetWindowPos(f.Handle, new IntPtr(0), 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW);
            AttachThreadInput(currentForeWindowThreadId, thisWindowThreadId, false);
            // Restore checks for the minimized state itself.
            Restore(f);
            f.Activate();
        }

        public static void Restore(this System.Windows.Forms.Form form)
        {
            if (form.WindowState == System.Windows.Forms.FormWindowState.Minimized)
            {
                ShowWindow(form.Handle, SW_RESTORE);
            }
        }

        public static void Restore(this Interop.WindowInteropHelper window)
        {
            ShowWindow(window.Handle, SW_RESTORE);
        }
    }
}
