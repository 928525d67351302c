/*
 * Gives the payment window the window service its controller uses. One PaymentWindowService is
 * made per window on first use of WindowService. It reaches the window only through a weak
 * reference, so its calls do nothing, or return null or false, once the window is gone.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The payment window's IWindowService (what its controller is initialised with, see
    /// PaymentPage.GetController): held in no part; a plain service over this window.
    /// </summary>
    public abstract partial class PaymentWindowBase
    {
        private IWindowService _windowService;

        /// <summary>
        /// Made on first use and then reused, so every caller gets the same service and the same
        /// window id.
        /// </summary>
        protected IWindowService WindowService => _windowService ?? (_windowService = new PaymentWindowService(this));

        private sealed class PaymentWindowService : IWindowService
        {
            /// <summary>
            /// A weak reference lets the service outlive the window without keeping it in memory.
            /// </summary>
            private readonly WeakReference _window;
            /// <summary>
            /// A new GUID string for each service, so each window's id differs and stays fixed.
            /// </summary>
            private readonly object _windowId = Guid.NewGuid().ToString();

            public PaymentWindowService(Window window)
            {
                _window = new WeakReference(window);
            }

            private Window Window => _window.Target as Window;

            public bool IsAlive => Window != null && Window.IsLoaded;

            public object GetWindowId()
            {
                return _windowId;
            }

            public void SetOwned(Window child)
            {
                if (child != null && Window != null)
                {
                    child.Owner = Window;
                }
            }

            public bool Activate()
            {
                return Window?.Activate() == true;
            }

            public void Close()
            {
                Window?.Close();
            }

            public void Hide()
            {
                Window?.Hide();
            }

            public System.Windows.Forms.IWin32Window GetWin32Window()
            {
                var window = Window;
                if (window == null)
                {
                    return null;
                }
                // If the window has no native handle yet, the handle wrapped here is zero.
                return new Win32Window(new WindowInteropHelper(window).Handle);
            }
        }

        private sealed class Win32Window : System.Windows.Forms.IWin32Window
        {
            public Win32Window(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
