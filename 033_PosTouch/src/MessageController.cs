/*
 * Shows alert and confirm dialogs on behalf of callers and keeps the owner they should attach to.
 * The SetOwner overloads record that owner as a raw handle, a window or an element. The window and
 * element are held only through weak references. Every Alert overload funnels into the
 * three-argument form, and the shorter Confirm funnels into the four-argument form. Both final
 * forms pass this controller itself to the message box as its owner.
 */
using PosCheckout;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// 消息处理器
    /// </summary>
    public class MessageController : IMessageController, IWindowOwnerService
    {
        /// <summary>
        /// Weak references let the window and element be garbage-collected while this controller is
        /// still alive.
        /// </summary>
        WeakReference window;
        WeakReference element;

        #region IWindowOwnerService 实现

        /// <summary>
        /// 获取或设置窗体Handle
        /// </summary>
        public IntPtr OwnerHandle { get; set; }

        /// <summary>
        /// 获取或设置窗体
        /// </summary>
        public System.Windows.Window OwnerWindow
        {
            get
            {

                // Yields null when no window was set or when the window has since been collected.
                return window == null ? null : window.Target as Window;
            }
            set
            {
                // Assigning null leaves the previously stored window in place, because the Window
                // overload ignores null.
                SetOwner(value);
            }
        }

        public void SetOwner(BaseWindowOwner owner)
        {
            // Hands this controller to the owner object, which decides what to store.
            owner.SetToOther(this);
        }
        public void SetOwner(IntPtr winHandle)
        {
            // Stored separately from the window reference, which stays unchanged.
            this.OwnerHandle = winHandle;
        }
        public void SetOwner(Window win)
        {
            if (win == null)
                return;
            window = new WeakReference(win);
        }
        public void SetOwner(FrameworkElement element)
        {
            if (element == null)
                return;
            // GetWindow returns null for an element not hosted in a window; the old window is then
            // kept, but the element is still recorded.
            var win = Window.GetWindow(element);
            SetOwner(win);
            this.element = new WeakReference(element);
        }
        #endregion

        #region IMessageController实现
        public void Alert(string msg)
        {
            // The default caption and button text come from Localize on these keys.
            Alert("Key_提示".Localize("Full", false, "提示"), msg, "Key_确定".Localize("Full", false, "确定"));
        }

        public void Alert(string caption, string msg)
        {
            Alert(caption, msg, "Key_确定".Localize("Full", false, "确定"));
        }

        public void Alert(string caption, string msg, string buttonText)
        {
            // Passing this makes the dialog use the owner state held above.
            PeltaLin.UIKit.Controls.MessageBox.OKShow(this, msg, caption, buttonText, null);
        }

        public PeltaLin.UIKit.Controls.MessageBoxResult Confirm(string msg, string okButtonText, string cancelButtonText)
        {
            return Confirm("Key_提示".Localize("Full", false, "提示"), msg, okButtonText, cancelButtonText);
        }

        public PeltaLin.UIKit.Controls.MessageBoxResult Confirm(string caption, string msg, string okButtonText, string cancelButtonText)
        {
            return PeltaLin.UIKit.Controls.MessageBox.OKCancelShow(this, msg, caption, okButtonText, cancelButtonText, null);
        }

        public PeltaLin.UIKit.Controls.MessageBoxResult Confirm(string caption, string msg, string okButtonText, string cancelButtonText, string retryButtonText)
        {
            throw new NotImplementedException();
        }
        public PeltaLin.UIKit.Controls.MessageBoxResult Confirm(string caption, string msg, string okButtonText, string cancelButtonText, string retryButtonText, string ignoreButtonText)
        {
            throw new NotImplementedException();
        }

        public void Toast(string msg)
        {
            throw new NotImplementedException();
        }
        public void Toast(string msg, TimeSpan duration)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
