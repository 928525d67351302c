using System;
using System.Windows.Forms;
using System.Windows.Interop;
using PeltaLin.Core.Platform.Windows.RawInput;

namespace PeltaLin.Core.Platform.Windows
{
    /// <summary>
    /// A hidden message-only window of the process, made on first use on the calling (UI) thread.
    /// Every message it receives goes to the MessageReceived handlers in turn; once one sets
    /// handled, the message is not passed to the default window procedure.
    /// </summary>
    public static class GlobalMessageWindow
    {
        private static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);
        private static MessageWindow window;

        public static event HwndSourceHook MessageReceived;

        public static IntPtr Handle
        {
            get { return EnsureWindow().Handle; }
        }

        /// <summary>
        /// Registers the window for the raw input of every keyboard, also while another window of
        /// the process has the focus, so the handlers get WM_INPUT for each key.
        /// </summary>
        public static void ListenKeyboardRawMsg()
        {
            RawInputDevice.RegisterDevice(HidUsageAndPage.Keyboard, RawInputDeviceFlags.InputSink, Handle);
        }

        private static MessageWindow EnsureWindow()
        {
            if (window == null)
            {
                window = new MessageWindow();
            }
            return window;
        }

        private sealed class MessageWindow : NativeWindow
        {
            public MessageWindow()
            {
                CreateHandle(new CreateParams { Parent = HWND_MESSAGE });
            }

            protected override void WndProc(ref Message m)
            {
                var handlers = MessageReceived;
                if (handlers != null)
                {
                    bool handled = false;
                    IntPtr result = IntPtr.Zero;
                    foreach (HwndSourceHook handler in handlers.GetInvocationList())
                    {
                        result = handler(m.HWnd, m.Msg, m.WParam, m.LParam, ref handled);
                    }
                    if (handled)
                    {
                        m.Result = result;
                        return;
                    }
                }
                base.WndProc(ref m);
            }
        }
    }
}
