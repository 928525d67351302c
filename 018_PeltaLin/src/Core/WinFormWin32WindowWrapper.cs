/*
 * Exposes a WPF Window or a raw handle as a WinForms IWin32Window, for example as the owner of a
 * WinForms dialog; the handle is read once at construction.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace PeltaLin.Core {
    public class WinFormWin32WindowWrapper : System.Windows.Forms.IWin32Window {
        public WinFormWin32WindowWrapper(Window window) {
            WindowInteropHelper wih = new(window);
            this.Handle = wih.Handle;
        }

        public WinFormWin32WindowWrapper(IntPtr windowHandle) {
            this.Handle = windowHandle;
        }

        public IntPtr Handle { get; private set; }
    }
}
