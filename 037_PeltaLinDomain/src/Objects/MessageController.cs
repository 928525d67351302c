/*
 * Stores an owner as a raw handle, a Window, or an element plus its containing window, holding
 * objects weakly so they can still be collected.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace PeltaLin.Domain.Objects {
    public class MessageController : IMessageController {
        private IntPtr? windowHandle = null;
        private WeakReference window = null;
        private WeakReference element = null;

        public void SetOwner(IntPtr winHandle) {
            windowHandle = winHandle;
        }

        public void SetOwner(Window win) {
            if (win == null)
                return;
            window = new WeakReference(win);
        }

        public void SetOwner(FrameworkElement element) {
            if (element == null)
                return;
            // If the element has no window, the null is ignored, keeping any earlier window.
            var win = Window.GetWindow(element);
            SetOwner(win);
            this.element = new WeakReference(element);
        }
    }
}
